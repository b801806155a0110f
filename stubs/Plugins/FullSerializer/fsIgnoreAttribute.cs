// Stand-in for FullSerializer's fsIgnoreAttribute: marks members that serializer skips (the game uses other serializers).
using System;

namespace FullSerializer
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class fsIgnoreAttribute : Attribute
	{
	}
}
