namespace Elvizo.ESD.ProcessFlows.Activities
{
    /// <summary>
    /// How an activity joins its incoming transitions or splits into its outgoing ones. The menus
    /// call the two modes "First" and "All"; the server's definition stores "XOR" and "AND".
    /// </summary>
    public enum BranchType
    {
        Xor,
        And,
        XOR = Xor,
        AND = And,
        Any = Xor,
        All = And
    }
}
