/*
 * Keeps paired copies of label objects on a flag label in step with their sources. Each source
 * gets a clone that is linked to it by name and placed a fixed distance to its left, and later
 * edits move, reposition or remove those clones. MirroredXLocation applies the left shift and
 * UpdatedObjectBounds takes it back off. Objects that belong to no source/copy pair are snapped to
 * the cable center, and LabelObjectRect sizes the editor's visible frame from the main window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DYMO.Common;

using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.DLS.Runtime;

namespace DYMO.Rhino.Flag
{
    public static class FlagObjectCopiers
    {
        /// <summary>
        /// Distance in DIPs between a source and its copy, e.g. a 300 flag length plus a 20 gap
        /// gives 320; create and bounds updates both use it, so copies stay one shift apart.
        /// </summary>
        private static double MirroredObjectLeftShift(FlagEditorState editorState)
        {
            return editorState.NoMarginsFlagLengthDIPS + editorState.CenterCableGapLengthDIPS;
        } 
                
        public static void CreateMirroredObject(DieCutLabel label, DieCutLabel.ObjectInfo sourceObjectInfo,
            FlagEditorState editorState, Rect printableArea)
        {
            if(sourceObjectInfo==null)
                return;
            
                var sourceObjClone=sourceObjectInfo.LabelObject.Clone();
                sourceObjClone.Name +=  "Copy";
                // The model's change handler ignores any object whose LinkedObjectName is set, so
                // copies never spawn copies of their own.
                sourceObjClone.LinkedObjectName = sourceObjectInfo.LabelObject.Name;
            
                Rect newObjectBounds = MirroredObjectBounds(label, sourceObjectInfo,  
                    MirroredObjectLeftShift(editorState), printableArea);
                var newObjectInfo = new DieCutLabel.ObjectInfo(sourceObjClone, newObjectBounds);

                var idx = label.LinkedObjects.Count(); //index the new object should be created at
                ((DieCutObjectInfoCollection)label.ObjectInfos).Insert(idx+1, newObjectInfo);
        }

        public static Rect MirroredObjectBounds(DieCutLabel label, DieCutLabel.ObjectInfo sourceObjectInfo, double Circumferencewithflaglength, Rect printableArea)
        {
            // Only X changes; the copy keeps the source's Y, width and height.
            Rect mirroredBounds = sourceObjectInfo.Bounds.Clone();
            mirroredBounds.X= MirroredXLocation(mirroredBounds.X, Circumferencewithflaglength);
            return mirroredBounds;
        }
        
        public static double MirroredXLocation(double source, double Circumferencewithflaglength)
        {
            // Subtracts the shift, e.g. source 500 with shift 320 gives 180.
            return source = source - (Circumferencewithflaglength);
        }
        
        public static void DeleteMirroredObject(DieCutLabel label, string sourceObjectName)
        {
            // ToArray takes the matches before any removal, so removing objects does not alter the
            // sequence being walked.
            var mirroredObjectInfos = label.FindObjectsLinkedTo(sourceObjectName).ToArray();
            foreach (DieCutLabel.ObjectInfo objinfo in mirroredObjectInfos)
            {
                label.Remove(objinfo.LabelObject);
            }
        }

        public static void UpdateMirroredObjectBounds(DieCutLabel label, DieCutLabel.ObjectInfo sourceObjectInfo,
            FlagEditorState editorState, Rect PrintableArea)
        {
            var mirroredObjectInfos = label.FindObjectsLinkedTo(sourceObjectInfo.LabelObject.Name).ToArray();
            foreach(var mirroredObjectInfo in mirroredObjectInfos)
            {
                // Each copy is placed from the source's current bounds, not its own, so after a
                // resize or move of the source every copy is again one shift to its left.
                Rect mirroredObjectBounds = MirroredObjectBounds(label,
                    sourceObjectInfo, MirroredObjectLeftShift(editorState), PrintableArea);
                label.Move(mirroredObjectInfo.LabelObject, mirroredObjectBounds);
            }
        }

        public static void UpdateObjectBounds(DieCutLabel label, DieCutLabel.ObjectInfo sourceObjectInfo,
            FlagEditorState editorState)
        {
            var objNames = new List<string>();

            foreach (var objinfo in label.LinkedObjects.ToList())
            {
                // The object found is the one named by the copy's LinkedObjectName; it is moved to
                // the copy's bounds shifted right, so a moved copy carries that object along.
                // First throws if no object has that name.
                var mirroredObject = ((DieCutObjectInfoCollection)label.ObjectInfos).First(oi => oi.LabelObject.Name == objinfo.LabelObject.LinkedObjectName);
                
                var newBounds = UpdatedObjectBounds(objinfo.Bounds, MirroredObjectLeftShift(editorState));
                label.Move(mirroredObject.LabelObject, newBounds);
                objNames.Add(objinfo.LabelObject.Name);
                objNames.Add(mirroredObject.LabelObject.Name);
            }

            var originalOnes = label.ObjectInfos.Where(oi => objNames.IndexOf(oi.LabelObject.Name) == -1);
            foreach (var objinfo in originalOnes.ToArray())
            {
                // Cable center is the left flag length plus half the circumference, e.g. 400 + 100
                // / 2 = 450.
                var cableCenter = editorState.LeftFlagLengthDIPS + (editorState.CableCircumferenceDIPS / 2);
                var newBounds = UpdatedObjectBoundsToCenter(objinfo.Bounds, cableCenter);
                label.Move(objinfo.LabelObject, newBounds);
            }
        }
        public static Rect UpdatedObjectBounds(Rect sourceBounds, double Circumferencewithflaglength)
        {
                var mirroredBounds = new Rect(
                    sourceBounds.X,
                    sourceBounds.Y,
                    sourceBounds.Width,
                    sourceBounds.Height);
                // Reverses MirroredXLocation: a copy at X 180 with shift 320 maps back to 500.
                mirroredBounds.X += Circumferencewithflaglength;
                return mirroredBounds;
        }

        public static Rect UpdatedObjectBoundsToCenter(Rect sourceBounds, double labelCenter)
        {
            // The left edge, not the middle, is set to the center value; the width is not
            // subtracted.
            var mirroredBounds = new Rect(
                labelCenter,
                sourceBounds.Y,
                sourceBounds.Width,
                sourceBounds.Height);
                return mirroredBounds;
        }

        public static Rect LabelObjectRect(DieCutLabel dcl,Rect printableArea, double leader, bool IsHowFullLabel = false)
        {
            // Height is 70% of the main window, e.g. 900 gives 630, and both rects start a third
            // of that above zero, at -210.
            var printableHeight = System.Windows.Application.Current.MainWindow.ActualHeight * 0.7;
            var printableWidth = System.Windows.Application.Current.MainWindow.ActualWidth;
            Size shapeSize = dcl.LabelInfo.GetLabelShapeSize();
            if (IsHowFullLabel)
                return new Rect(0, -(printableHeight / 3), shapeSize.Width, shapeSize.Height);
                // Otherwise the frame begins one printer leader left of the printable area and is
                // the maximum flag length plus 20 DIPs wide.
                var r = new Rect(printableArea.X - leader
                    , -(printableHeight/3)
                    , LengthConverters.TwipsToDips(FlagEditorState.MAX_FLAGLENGTH) + 20
                    , printableHeight);
            return r;
        }
    }
}
