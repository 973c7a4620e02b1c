using System;

namespace EcmaScript {
	/// <summary> Marks a field or property that the documents' scripts may read and set. </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ExposedMemberAttribute : Attribute {
	}

	/// <summary> Marks a method that the documents' scripts may call. </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class ExposedFunctionAttribute : Attribute {
	}
}
