/*
 * Declares three internal attributes that only keep their constructor arguments in public readonly
 * fields; warning 1591 is turned off around them so their undocumented public members raise no
 * missing XML comment warning.
 */
using System;

#pragma warning disable 1591

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Indicates that the compiler can tag a reference type's members as contextually nullable or not nullable based
    /// on the usage.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        public readonly byte Flag;
        public NullableContextAttribute(byte b) => Flag = b;
    }

    /// <summary>
    /// Records the nullability of a reference type in metadata.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;
        /// <summary>
        /// The single-byte form wraps b in a one-element array, so NullableFlags has the same shape
        /// from either constructor.
        /// </summary>
        public NullableAttribute(byte b) => NullableFlags = new byte[] { b };
        /// <summary>
        /// The array form keeps the caller's array reference as is, including null.
        /// </summary>
        public NullableAttribute(byte[] b) => NullableFlags = b;
    }

    /// <summary>
    /// Allowed only on a module, at most once.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : System.Attribute
    {
        public readonly int Version;
        public RefSafetyRulesAttribute(int version)
        {
            this.Version = version;
        }
    }
}
#pragma warning restore 1591
