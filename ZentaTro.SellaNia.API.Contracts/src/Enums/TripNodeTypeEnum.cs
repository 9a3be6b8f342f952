namespace ZentaTro.SellaNia.API.Contracts.Enums
{
    /// <summary>
    /// Implicit values from 0, so StartNode is the default; reordering changes the numbers.
    /// </summary>
    public enum TripNodeTypeEnum
    {
        StartNode,
        EndNode,
        IntermediaryNode,
        // The names the trip replay uses.
        Start = StartNode, End = EndNode, Way = IntermediaryNode
    }
}
