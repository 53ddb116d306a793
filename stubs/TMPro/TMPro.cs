// Stand-in for TextMesh Pro: the game's scripts import its namespace and use none of its types.
namespace TMPro
{
}
