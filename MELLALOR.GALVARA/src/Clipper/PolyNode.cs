using System.Collections.Generic;

namespace Clipper
{
	/// <summary>
	/// A node of a clipping result tree; m_Childs holds the nodes directly below it.
	/// </summary>
	public class PolyNode
	{
		internal List<PolyNode> m_Childs = new List<PolyNode>();
	}
}
