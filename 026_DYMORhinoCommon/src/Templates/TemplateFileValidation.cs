/*
 * Validates template and template pack XML against three schemas embedded in the assembly: the
 * label file, jobs file and template pack XSDs, compiled into one set. The template and pack
 * overloads serialize the object to a string and reload it as a document, and the file overload
 * loads from disk. All three end in ValidateTemplatePackDoc.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Xml;
using System.Xml.Schema;
using DYMO.Common;
using DYMO.Rhino.Common.JobFile;

namespace DYMO.Rhino.Common.Templates
{
    public static class TemplateFileValidation
    {
        public static XmlSchema GetTemplatePackSchema()
        {
            Assembly asbly = Assembly.GetAssembly(typeof(JobFile.JobFile));
            string assemblyName = "DYMO.Rhino.Common.Resources.TemplatePack.xsd";
            // GetManifestResourceStream returns null unless the resource name matches exactly,
            // namespace prefix included.
            using (var stream = asbly.GetManifestResourceStream(assemblyName))
            {
                return stream.SafeReadLegacy();
            }
        }

        public static void ValidateTemplatePackDoc(XmlDocument doc)
        {
            doc.Schemas.Add(JobFileValidation.CreateSchemaSet(new XmlSchema[] { JobFileValidation.GetLabelFileSchema(), JobFileValidation.GetJobsFileSchema(), GetTemplatePackSchema() }));
            // The handler throws for every validation event, warnings included, so validation
            // stops at the first issue and the caller receives its XmlSchemaException.
            doc.Validate((sender, e) => { throw e.Exception; });
        }

        public static void ValidateTemplate(LabelTemplate template)
        {
            XmlDocument doc = new XmlDocument();
            string templStr = XMLSerializationHelpers.SerializeToString(template);
            doc.SafeLoadXmlLegacy(templStr);
            ValidateTemplatePackDoc(doc);
        }

        public static void ValidateTemplate(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.SafeLoadLegacy(fileName);
            ValidateTemplatePackDoc(doc);
        }

        public static void ValidateTemplatePack(TemplatePack pack)
        {
            XmlDocument doc = new XmlDocument();
            string templPackStr = XMLSerializationHelpers.SerializeToString(pack);
            doc.SafeLoadXmlLegacy(templPackStr);
            ValidateTemplatePackDoc(doc);
        }
    }
}
