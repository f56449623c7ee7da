/*
 * Turns a job whose editor state is named "SheetEditor" back into the SelfLam form, but only when
 * the conversion flags include SwapToCassette. Transform checks the flag and Swap checks the
 * editor name, so any other job passes through unchanged.
 */
namespace DYMO.Rhino.SelfLam.JobFileConverters
{
    using DYMO.Rhino.Common.Enums;
    using DYMO.Rhino.Common.Interfaces;
    using DYMO.Rhino.Common.JobFile;
    using System.ComponentModel.Composition;

    [Export(typeof(IJobFileConverter))]
    public class SheetToSelfLamConverter : IJobFileConverter
    {
        public void Transform(JobFile jf, EJobFileConversionType parameters)
        {
            if (!parameters.HasFlag(EJobFileConversionType.SwapToCassette))
            {
                return;
            }

            Swap(jf);
        }

        private void Swap(JobFile jf)
        {
            if (!jf.EditorState.EditorName.Equals("SheetEditor"))
            {
                return;
            }

            SelfLamEditorState sEditorState = new SelfLamEditorState();
            // Properties are copied into the new state before it replaces the old one, so the job
            // keeps its settings; the consumable type then switches to Cassette to match.
            jf.EditorState.CopyPropertiesToOther(sEditorState);
            jf.EditorState = sEditorState;
            jf.ConsumableType = DLS.Runtime.EConsumableType.Cassette;
        }
    }
}
