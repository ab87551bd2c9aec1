using System;

namespace DALVERO.Core.UI
{
	/// <summary>
	/// Names the concrete list element component that stands for an interface or generic element type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
	public class DefaultListElementAttribute : Attribute
	{
		public Type elemType;

		public DefaultListElementAttribute(Type elemType_)
		{
			elemType = elemType_;
		}
	}
}
