// Stand-in for the native barcode encoder behind 016's MDYMOBarcode wrapper (CBarcode, the MFC device
// context and the C++ runtime calls it makes). The encoder keeps the properties the wrapper sets and
// hands them back; drawing is rendering and is not rebuilt, so Draw paints nothing. Compiled into 016
// (internal types, global namespace as the wrapper names them).
using System;
using System.Runtime.InteropServices;

internal enum TBarcodeType
{
    Unknown, Code39, Code39CS, Code128Auto, Code128A, Code128B, Code128C, Code2of5, UPCA, UPCE, EAN8, EAN13,
    Codabar, POSTNET, Code39LibR, Code39LibL, CodabarLibR, CodabarLibL, Code128EAN, ITF14, PLANET, PDF417,
    QRCode, IMail
}

internal enum TBarcodeSize { Small, Medium, Large, SmallMedium }

internal enum THRPosition { None, Top, Bottom }

internal enum TBarcodeRotation { Rotation0 = 0, Rotation90 = 90, Rotation180 = 180, Rotation270 = 270 }

/// <summary>The encoder's object (192 bytes; the wrapper reads colours and rotation at offsets 52, 56 and 60).</summary>
[StructLayout(LayoutKind.Explicit, Size = 192)]
internal struct CBarcode
{
    [FieldOffset(0)] public TBarcodeType Type;
    [FieldOffset(4)] public TBarcodeSize Size;
    [FieldOffset(8)] public THRPosition HRPosition;
    [FieldOffset(12)] public uint ECLevel;
    [FieldOffset(16)] public byte Transparent;
    [FieldOffset(52)] public int ForeColor;
    [FieldOffset(56)] public int BackColor;
    [FieldOffset(60)] public int Rotation;
}

/// <summary>Device context: holds the attached handle.</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct CDC
{
    public int Handle;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct CPoint
{
    public int X;
    public int Y;
}

internal static unsafe class NativeCalls
{
    private const int BarcodeError_None = 0;
    private const int BarcodeError_NoText = 3;
    private const int BarcodeError_Unsupported = 4;
    private const int BarcodeError_ECLevel = 14;

    public static void* @new(uint size) => NativeMemory.AllocZeroed(size);

    public static void delete(void* memory) => NativeMemory.Free(memory);

    public static CBarcode* CBarcode_Construct(CBarcode* barcode)
    {
        *barcode = default;
        barcode->Size = TBarcodeSize.Medium;
        barcode->HRPosition = THRPosition.Bottom;
        barcode->ForeColor = 0x000000;
        barcode->BackColor = 0xFFFFFF;
        return barcode;
    }

    public static void CBarcode_Destruct(CBarcode* barcode)
    {
    }

    public static uint CBarcode_GetECLevel(CBarcode* barcode) => barcode->ECLevel;

    public static void CBarcode_SetECLevel(CBarcode* barcode, uint level) => barcode->ECLevel = level;

    public static bool CBarcode_GetTransparent(CBarcode* barcode) => barcode->Transparent != 0;

    public static void CBarcode_SetTransparent(CBarcode* barcode, bool transparent) => barcode->Transparent = (byte)(transparent ? 1 : 0);

    /// <summary>Human-readable text goes in one portion, above or below the bars, or none.</summary>
    public static int CBarcode_GetHRTPortionsCount(CBarcode* barcode) => barcode->HRPosition == THRPosition.None ? 0 : 1;

    public static TBarcodeSize CBarcode_GetSize(CBarcode* barcode) => barcode->Size;

    public static void CBarcode_SetSize(CBarcode* barcode, TBarcodeSize size) => barcode->Size = size;

    public static TBarcodeType CBarcode_GetType(CBarcode* barcode) => barcode->Type;

    public static void CBarcode_SetType(CBarcode* barcode, TBarcodeType type) => barcode->Type = type;

    public static THRPosition CBarcode_GetHRPosition(CBarcode* barcode) => barcode->HRPosition;

    public static void CBarcode_SetHRPosition(CBarcode* barcode, THRPosition position) => barcode->HRPosition = position;

    /// <summary>
    /// Checks the settings: a known symbology, an error-correction level the symbology has (PDF417 0-8,
    /// QR 0-3); the wrapper hands no text to the encoder, so a barcode that passes has no text to encode.
    /// </summary>
    public static int CBarcode_Validate(CBarcode* barcode)
    {
        if (barcode->Type == TBarcodeType.Unknown || !Enum.IsDefined(barcode->Type))
        {
            return BarcodeError_Unsupported;
        }

        if ((barcode->Type == TBarcodeType.PDF417 && barcode->ECLevel > 8) ||
            (barcode->Type == TBarcodeType.QRCode && barcode->ECLevel > 3))
        {
            return BarcodeError_ECLevel;
        }

        return BarcodeError_NoText;
    }

    public static void CBarcode_Draw(CBarcode* barcode, CDC* dc, int resX, int resY, CPoint point, int height, int humanReadable, TBarcodeRotation rotation)
    {
    }

    public static CDC* CDC_Construct(CDC* dc)
    {
        *dc = default;
        return dc;
    }

    public static void CDC_Destruct(void* dc)
    {
        ((CDC*)dc)->Handle = 0;
    }

    public static void CDC_Attach(CDC* dc, int handle) => dc->Handle = handle;

    /// <summary>Detaches the handle and frees the device context.</summary>
    public static void CDC_Release(CDC* dc)
    {
        if (dc != null)
        {
            CDC_Destruct(dc);
            delete(dc);
        }
    }

    /// <summary>Runs the destructor of a half-built object and frees its memory.</summary>
    public static void ___CxxCallUnwindDelDtor(delegate*<void*, void> destructor, void* memory)
    {
        if (memory != null)
        {
            destructor(memory);
            delete(memory);
        }
    }

    // Native.NativeBlock: a byte string (data pointer at 0, length at 16, capacity at 20).
    private static byte** Data(Native.NativeBlock* block) => (byte**)block;

    private static int* Length(Native.NativeBlock* block) => (int*)((byte*)block + 16);

    private static int* Capacity(Native.NativeBlock* block) => (int*)((byte*)block + 20);

    public static void NativeBlock_Tidy(Native.NativeBlock* block, bool built, uint newSize)
    {
        if (built && *Data(block) != null)
        {
            NativeMemory.Free(*Data(block));
        }

        *Data(block) = null;
        *Length(block) = 0;
        *Capacity(block) = 0;
    }

    public static Native.NativeBlock* NativeBlock_Assign(Native.NativeBlock* target, Native.NativeBlock* source, uint position, uint count)
    {
        uint length = (uint)*Length(source);
        if (position > length)
        {
            throw new ArgumentOutOfRangeException(nameof(position));
        }

        uint copied = Math.Min(count, length - position);
        byte* data = null;
        if (copied > 0)
        {
            data = (byte*)NativeMemory.Alloc(copied);
            Buffer.MemoryCopy(*Data(source) + position, data, copied, copied);
        }

        NativeBlock_Tidy(target, true, 0u);
        *Data(target) = data;
        *Length(target) = (int)copied;
        *Capacity(target) = (int)copied;
        return target;
    }
}
