using System;

namespace JetBrains.Annotations
{
    /// <summary>
    /// Indicates that marked element should be assigned in editor
    /// </summary>
    [MeansImplicitUse(ImplicitUseKindFlags.Assign)]
    public sealed class EditorAssignedAttribute : Attribute
    {
        /// <summary>
        /// Comment stays null with this constructor despite its NotNull mark.
        /// </summary>
        public EditorAssignedAttribute() { }
        public EditorAssignedAttribute([NotNull] string comment) => this.Comment = comment;
        [NotNull] public string Comment { get; private set; }
    }

    /// <summary>
    /// Indicates that marked element should have value assigned by Json deserializer
    /// </summary>
    [MeansImplicitUse(ImplicitUseKindFlags.Assign)]
    public sealed class JsonDeserializedAttribute : Attribute
    {
        public JsonDeserializedAttribute() { }
        public JsonDeserializedAttribute([NotNull] string comment) => this.Comment = comment;
        [NotNull] public string Comment { get; private set; }
    }
}
