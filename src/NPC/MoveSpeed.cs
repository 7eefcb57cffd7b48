/*
 * An NPC's pace: NPCPathFollow halts on Still and moves at walkSpeed or runSpeed otherwise.
 */
namespace NPC
{
    public enum MoveSpeed
    {
        Still,
        Walk,
        Run
    }
}
