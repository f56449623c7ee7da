/*
 * Builds label file paths inside a RHINO_Temp folder under the system temp path, and derives a
 * compact file name from a template's part number, optional number and manufacturer. A single
 * lazily created instance serves all callers. GetTempPath creates the folder whenever it is
 * missing, so every path it returns points into a folder that exists.
 */
using System.Text.RegularExpressions;
using DYMO.Rhino.Common.Templates;
using System.IO;

namespace DYMO.Rhino.Common.Printers.Rhino6000ComConverters
{
    /// <summary>
    ///  This class Manage Rhino Label file names in temp folder
    /// </summary>
    public class RhinoLabelFileNameHelper
    {
        private const string rhinoTemplateFolder = "RHINO_Temp";
        /// <summary>
        /// Removes every character that is not an ASCII letter or digit.
        /// </summary>
        private static readonly Regex NameCleanupPattern = new Regex("[^A-Za-z0-9]", RegexOptions.Compiled);
        /// <summary>
        /// Keeps only the uppercase ASCII letters, which are used as the manufacturer abbreviation.
        /// </summary>
        private static readonly Regex MfgCleanupPattern = new Regex("[^A-Z]", RegexOptions.Compiled);
        private static RhinoLabelFileNameHelper _instance;
        public static RhinoLabelFileNameHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new RhinoLabelFileNameHelper();
                }
                return _instance;
            }
        }

        private RhinoLabelFileNameHelper() { }

        public string GetTempPath()
        {
            string tempPath = Path.GetTempPath();
            tempPath = Path.Combine(tempPath, rhinoTemplateFolder);

            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }
            return tempPath;
        }

        public string GetLabelFilePath(string fileName)
        {
            return Path.Combine(GetTempPath(), fileName);
        }

        /// <summary>
        /// For example, PartNumber "PP-24" cleans to "PP24". With OptionalNumber "24", the
        /// lowercase form "pp24" already ends with "24", so nothing is appended. Manufacturer "Blue
        /// Rack" abbreviates to "BR", which gives "PP24BR".
        /// </summary>
        public string GetFileNameFromTemplate(LabelTemplate lblTemplate)
        {
            string partNumber = NameCleanupPattern.Replace(lblTemplate.GetProperty("PartNumber") ?? string.Empty, string.Empty);
            string optionalNumber = NameCleanupPattern.Replace(lblTemplate.GetProperty("OptionalNumber") ?? string.Empty, string.Empty);
            var lowerCasePartNumber = partNumber.ToLower();
            // The optional number is appended only when the part number does not already end with
            // it, end with it plus "p", or contain it plus "port". An empty optional number always
            // counts as already present.
            if (!lowerCasePartNumber.EndsWith(optionalNumber) && !lowerCasePartNumber.EndsWith(optionalNumber + "p") && !lowerCasePartNumber.Contains(optionalNumber + "port"))
            {
                partNumber += optionalNumber;
            }
            string mfg = lblTemplate.GetProperty("Manufacturer") ?? string.Empty;
            string mfgAbbrSrc = MfgCleanupPattern.Replace(mfg, string.Empty);
            // When the manufacturer has fewer than two uppercase letters, its full alphanumeric
            // form is used instead. For example, "north" contributes "north".
            if (mfgAbbrSrc.Length < 2)
            {
                mfgAbbrSrc = NameCleanupPattern.Replace(mfg, string.Empty);
            }
            partNumber += mfgAbbrSrc;

            return partNumber;
        }
    }
}
