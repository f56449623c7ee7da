using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DYMO.Rhino.Common.JobFile
{
    public static class JobFileValidation
    {
        private const string LabelFileSchemaName = "DYMO.Rhino.Common.Resources.LabelFile.xsd";
        private const string JobsFileSchemaName = "DYMO.Rhino.Common.Resources.JobsFile.xsd";

        public static XmlSchema GetLabelFileSchema()
        {
            return ReadSchema(LabelFileSchemaName);
        }

        public static XmlSchema GetJobsFileSchema()
        {
            return ReadSchema(JobsFileSchemaName);
        }

        private static XmlSchema ReadSchema(string resourceName)
        {
            Assembly asbly = Assembly.GetAssembly(typeof(JobFile));
            using (Stream stream = asbly.GetManifestResourceStream(resourceName))
            {
                return XmlSchema.Read(stream, null);
            }
        }

        /// <summary>
        /// Puts the schemas into one set and compiles it, so they can refer to each other.
        /// </summary>
        public static XmlSchemaSet CreateSchemaSet(XmlSchema[] schemas)
        {
            XmlSchemaSet set = new XmlSchemaSet();
            foreach (XmlSchema schema in schemas)
            {
                set.Add(schema);
            }
            set.Compile();
            return set;
        }

        private static void ValidateJobFileDoc(XmlDocument doc)
        {
            doc.Schemas.Add(CreateSchemaSet(new XmlSchema[] { GetLabelFileSchema(), GetJobsFileSchema() }));
            // Warnings count as errors: the first issue ends the validation with its exception.
            doc.Validate((sender, e) => { throw e.Exception; });
        }

        /// <summary>
        /// Throws (XmlSchemaException or XmlSchemaValidationException) when the job does not match
        /// the schema, and ArgumentNullException for no job.
        /// </summary>
        public static void ValidateJobFile(JobFile job)
        {
            if (job == null)
            {
                throw new ArgumentNullException(nameof(job));
            }
            XmlDocument doc = new XmlDocument();
            using (StringWriter text = new StringWriter())
            {
                new XmlSerializer(typeof(JobFile)).Serialize(text, job);
                using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString()), ReaderSettings))
                {
                    doc.Load(reader);
                }
            }
            ValidateJobFileDoc(doc);
        }

        public static void ValidateJobFile(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            using (XmlReader reader = XmlReader.Create(fileName, ReaderSettings))
            {
                doc.Load(reader);
            }
            ValidateJobFileDoc(doc);
        }

        /// <summary>
        /// No DTDs and no external entities in a job file.
        /// </summary>
        private static XmlReaderSettings ReaderSettings => new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };

        /// <summary>
        /// True when the file can be read and matches the jobs file schema.
        /// </summary>
        public static bool IsValidJobFile(string fileName)
        {
            try
            {
                ValidateJobFile(fileName);
                return true;
            }
            catch (Exception ex) when (ex is XmlException || ex is XmlSchemaException || ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                return false;
            }
        }
    }
}
