// Stand-in for the WPFCommon library: the choices of cable size and 110-block type as list items.
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.Common;

namespace DYMO.WPFCommon.HelperClasses
{
    public class CableTypeWrapper
    {
        public CableTypeWrapper(ECableSize cableType)
        {
            CableType = cableType;
        }

        public ECableSize CableType { get; }

        /// <summary>Diameter in millimetres (0 where the size is chosen freely).</summary>
        public double Diameter
        {
            get { return Convert.ToDouble(Tools.GetAssociatedValue(CableType)); }
        }

        public string DisplayName
        {
            get { return CableType.ToString(); }
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    public static class CableTypeHelper
    {
        public static List<CableTypeWrapper> CreateCableTypeList()
        {
            return Enum.GetValues(typeof(ECableSize)).Cast<ECableSize>().Select(c => new CableTypeWrapper(c)).ToList();
        }
    }

    public class BlockTypeWrapper
    {
        public BlockTypeWrapper(EBlockType blockType)
        {
            BlockType = blockType;
        }

        public EBlockType BlockType { get; }

        public string DisplayName
        {
            get { return BlockType.ToString(); }
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    public static class BlockTypeHelper
    {
        public static List<BlockTypeWrapper> CreateBlockTypeList()
        {
            return Enum.GetValues(typeof(EBlockType)).Cast<EBlockType>().Select(b => new BlockTypeWrapper(b)).ToList();
        }
    }
}
