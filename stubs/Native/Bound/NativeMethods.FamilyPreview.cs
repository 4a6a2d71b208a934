// Stand-in for the native engine's family preview reader: the preview picture stored in a family file, as PNG bytes put into a byte buffer.
using System;
using System.IO;
using System.Runtime.InteropServices;

internal static unsafe partial class NativeMethods
{
    private static readonly byte[] sm_pngStart = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
    private static readonly byte[] sm_pngEnd = { 0x49, 0x45, 0x4E, 0x44, 0xAE, 0x42, 0x60, 0x82 };

    /// <summary>
    /// Finds the PNG preview in the family file and puts its bytes into the buffer; false when
    /// the file cannot be read or holds no preview.
    /// </summary>
    internal static bool getPreviewImageDataFromFamily(sbyte* famFile, CByteBuffer* imageData)
    {
        string path = Marshal.PtrToStringAnsi((IntPtr)famFile);
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
            return false;

        byte[] bytes = File.ReadAllBytes(path);
        int start = indexOf(bytes, sm_pngStart, 0);
        if (start < 0)
            return false;
        int end = indexOf(bytes, sm_pngEnd, start);
        if (end < 0)
            return false;

        byte[] png = new byte[end + sm_pngEnd.Length - start];
        Array.Copy(bytes, start, png, 0, png.Length);
        NativeHeap.Set(imageData, "bytes", png);
        return true;
    }

    private static int indexOf(byte[] bytes, byte[] pattern, int from)
    {
        for (int i = from; i <= bytes.Length - pattern.Length; i++)
        {
            int j = 0;
            while (j < pattern.Length && bytes[i + j] == pattern[j])
                j++;
            if (j == pattern.Length)
                return i;
        }
        return -1;
    }
}
