using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Welvidor.BelviLix.Common.Project
{
    /// <summary>
    /// The dataset a project document is attached to: a dataset file (its path) or one kept in
    /// the document itself (extensible storage on the project information), as the document
    /// records it.
    /// </summary>
    public class DatasetDocumentReference : DatasetReference
    {
        private static readonly Guid SchemaGuid = new Guid("6c1f4a52-3b1e-4d8e-9a57-2f0d3c8b7e41");
        private const string IsFileBasedField = "IsFileBased";
        private const string IdentifierField = "Identifier";
        private const string ContentField = "Content";

        public DatasetDocumentReference(Document doc)
            : base(false, null)
        {
            ProjectDocument = doc;
            Init();
        }

        public Document ProjectDocument { get; }

        /// <summary>A dataset is attached and can be read: its file exists, or the document holds it.</summary>
        public bool IsConnected { get; private set; }

        /// <summary>Reads the reference the document records.</summary>
        public void Init()
        {
            Entity entity = ProjectDocument.ProjectInformation.GetEntity(schema());
            IsFileBased = entity.IsValid() && entity.Get<bool>(IsFileBasedField);
            Identifier = entity.IsValid() ? entity.Get<string>(IdentifierField) : null;
            IsConnected = !string.IsNullOrEmpty(Identifier) && (!IsFileBased || File.Exists(Identifier));
        }

        /// <summary>Records the dataset the document is attached to (the caller holds a transaction).</summary>
        public void Attach(DatasetReference reference)
        {
            Entity entity = new Entity(schema());
            entity.Set(IsFileBasedField, reference.IsFileBased);
            entity.Set(IdentifierField, reference.Identifier ?? string.Empty);
            entity.Set(ContentField, reference.IsFileBased ? string.Empty : Convert.ToBase64String(new byte[0]));
            ProjectDocument.ProjectInformation.SetEntity(entity);
            Init();
        }

        /// <summary>The dataset's bytes: the file's, or those the document holds; null when not connected.</summary>
        public byte[] ReadContent()
        {
            if (!IsConnected)
                return null;
            if (IsFileBased)
                return File.ReadAllBytes(Identifier);
            string content = ProjectDocument.ProjectInformation.GetEntity(schema()).Get<string>(ContentField);
            return Convert.FromBase64String(content ?? string.Empty);
        }

        private static Schema schema()
        {
            Schema schema = Schema.Lookup(SchemaGuid);
            if (schema != null)
                return schema;
            SchemaBuilder builder = new SchemaBuilder(SchemaGuid);
            builder.SetSchemaName("BelviLixDatasetReference");
            builder.AddSimpleField(IsFileBasedField, typeof(bool));
            builder.AddSimpleField(IdentifierField, typeof(string));
            builder.AddSimpleField(ContentField, typeof(string));
            return builder.Finish();
        }
    }
}
