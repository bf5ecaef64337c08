// The maker's inspector attribute: marks a serialized reference that the scene must wire.
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class NotNullAttribute : Attribute
{
}
