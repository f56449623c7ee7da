/*
 * Keeps the two mirrored halves of a flag label in the same stacking order when one object is
 * moved. The object list is read as one leading object followed by two equal halves, and each
 * right-half object is paired with the left-half object one half-length earlier. Arrange moves
 * both members of a pair by the same amount, and CanArrange allows a move only for a single
 * selected object not already at that end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.DLS.Runtime;
using DYMO.WPFCommon.Controls;
using DYMO.Common;
using DYMO.WPFCommon.HelperClasses.ArrangeStrategies;

namespace DYMO.Rhino.Flag
{
    public class FlagArrangeStrategy : IArrangeStrategy
    {
        public void Arrange(DieCutLabel label, LabelObject toArrange, ELabelObjectArrangeType type)
        {
            List<LabelObject> objList = label.LabelObjects.ToList<LabelObject>();
            // With 7 objects numberOfObjects is 3: index 0 stands alone, indices 1 to 3 form the
            // left half and 4 to 6 the right half.
            int numberOfObjects = (objList.Count - 1) / 2;

            List<LabelObject> leftObjects = objList.GetRange(1, numberOfObjects);
            List<LabelObject> rightObjects = objList.GetRange(numberOfObjects + 1, numberOfObjects);

            // toArrange must be found by name in the right half, otherwise First throws.
            int selectedIndex = (from LabelObject labelObject in rightObjects.Cast<LabelObject>()
                                 where labelObject.Name.Equals(toArrange.Name)
                                 select rightObjects.IndexOf(labelObject)).First();

            int globalIndex = label.LabelObjects.ToList<LabelObject>().IndexOf(toArrange);

            int rightIndex = rightObjects.IndexOf(toArrange);
            if (type == ELabelObjectArrangeType.BRINGTOFRONT)
            {
                // Example: toArrange at 6 has rightIndex 2, so it moves to 4, the start of the
                // right half, and its partner at 3 moves to 1; lower indices are the front.
                label.MoveObjectIndex(globalIndex, globalIndex - rightIndex);
                label.MoveObjectIndex(globalIndex - numberOfObjects, globalIndex - numberOfObjects - rightIndex);
            }
            else if (type == ELabelObjectArrangeType.BRINGFORWARD)
            {
                label.MoveObjectIndex(globalIndex, globalIndex - 1);
                label.MoveObjectIndex(globalIndex - numberOfObjects, globalIndex - numberOfObjects - 1);
            }
            else if (type == ELabelObjectArrangeType.SENDTOBACK)
            {
                // Moves to the last slot of each half: with numberOfObjects 3, index 4 (rightIndex
                // 0) goes to 6 and its partner 1 goes to 3.
                label.MoveObjectIndex(globalIndex, globalIndex + (numberOfObjects - rightIndex - 1));
                label.MoveObjectIndex(globalIndex - numberOfObjects, globalIndex - numberOfObjects + (numberOfObjects - rightIndex - 1));
            }
            else if (type == ELabelObjectArrangeType.SENDBACKWARD)
            {
                label.MoveObjectIndex(globalIndex, globalIndex + 1);
                label.MoveObjectIndex(globalIndex - numberOfObjects, globalIndex - numberOfObjects + 1);
            }

        }

        public bool CanArrange(ELabelObjectArrangeType param, EditObjectFrameList frameList)
        {
            if (frameList.CurrentLabel == null)
            {
                return false;
            }
            var selectedEOF =
                (from IObjectEditFrame<LabelObject> oef in frameList.ObjectEditFramList.Cast<IObjectEditFrame<LabelObject>>() where oef.IsSelected select oef);
            if (selectedEOF.Count() != 1)
            {
                return false;
            }
            LabelObject selected = selectedEOF.First().LabelObject;
            int framesCount = frameList.ObjectEditFramList.Count;

            if (param == ELabelObjectArrangeType.BRINGFORWARD || param == ELabelObjectArrangeType.BRINGTOFRONT)
            {
                // When the frame list holds one frame per right-half object, 1 + framesCount is
                // the first right-half index, so an object already there cannot move forward.
                return frameList.CurrentLabel.LabelObjects.ToList<LabelObject>().IndexOf(selected) > 1 + framesCount;
            }

            // Backward moves are allowed for any index short of the last.
            return frameList.CurrentLabel.LabelObjects.ToList<LabelObject>().IndexOf(selected) <
                   frameList.CurrentLabel.LabelObjects.Count() - 1;
        }
    }
}
