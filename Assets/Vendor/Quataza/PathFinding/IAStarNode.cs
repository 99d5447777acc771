using System.Collections.Generic;

/// <summary>
/// Implement this interface on your graph node 
/// </summary>
public interface IAStarNode {
	IEnumerable<IAStarNode> GetConnectedNodes();
	/// <summary>
	/// Cost of stepping from this node to node, which is expected to be one of GetConnectedNodes.
	/// </summary>
	float CalculateMoveCost(IAStarNode node);
}
