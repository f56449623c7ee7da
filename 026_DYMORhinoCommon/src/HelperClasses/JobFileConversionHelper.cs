using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.JobFile;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.Rhino.Common.HelperClasses
{
    /// <summary>
    /// Class that does a job file transformation using all registered JobFileConverters
    /// </summary>
    public static class JobFileConversionHelper
    {
        /// <summary>
        /// Converts a job file.
        /// </summary>
        /// <param name="jf">Job file to transform</param>
        /// <param name="parameters">List of transformation parameters</param>
        public static void Transform(JobFile.JobFile jf, EJobFileConversionType parameters)
        {
            foreach (var convert in ServiceLocator.Instance.CreateMany<IJobFileConverter>())
            {
                convert.Value.Transform(jf, parameters);
            }
        }
    }
}
