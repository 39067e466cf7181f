using System;

namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies type name handling options for the <see cref="JsonSerializer"/>.
    /// </summary>
    /// <remarks>
    /// Warning: These settings can pose a security risk if the application consuming JSON does not
    /// control of the type that is passed in the JSON.
    /// <br/>
    /// <i>
    /// Uses special properties like <c>$type</c> to serialize the type of object a value is.
    /// This name will be resolved to a type during deserialization.
    /// </i>
    /// </remarks>
    [Flags]
    public enum TypeNameHandling
    {
        /// <summary>
        /// Do not include the .NET type name when serializing types.
        /// </summary>
        None = 0,
        /// <summary>
        /// Include the .NET type name when serializing into a JSON object structure.
        /// </summary>
        Objects = 1,
        /// <summary>
        /// Include the .NET type name when serializing into a JSON array structure.
        /// </summary>
        Arrays = 2,
        /// <summary>
        /// Always include the .NET type name when serializing.
        /// </summary>
        All = Objects | Arrays,
        /// <summary>
        /// Include the .NET type name when the type of the object being serialized is not the same as its declared type.
        /// </summary>
        Auto = 4
    }
}
