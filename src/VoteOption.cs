/// <summary>
/// A plan an NPC may hold: vote with partner against target. Its score is how much more the owner
/// likes the partner than the target.
/// </summary>
public class VoteOption
{
    public NPC owner;
    public Character partner;
    public Character target;

    public VoteOption(NPC owner, Character partner, Character target)
    {
        this.owner = owner;
        this.partner = partner;
        this.target = target;
    }

    public int Score()
    {
        return owner.affinities[partner.myID] - owner.affinities[target.myID];
    }

    /// <summary>
    /// The owner takes this option when it has no plan yet or this scores higher than its plan. An
    /// option that pairs the owner with itself, aims at the owner, pairs a target with itself or
    /// names someone eliminated is never taken.
    /// </summary>
    public void Consider()
    {
        if (partner == owner || target == owner || partner == target || partner.eliminated || target.eliminated)
        {
            return;
        }
        if (owner.myPlan == null || Score() > owner.myPlan.Score())
        {
            owner.myPlan = this;
        }
    }
}
