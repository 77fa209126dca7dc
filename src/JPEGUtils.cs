using System.IO;

/// <summary>
/// A collection of C# scripting utilities for processing jpeg files
/// </summary>
public class JPEGUtils
{

    /// <summary>
    /// Write a short value into the given binary file writer
    /// </summary>
    /// <param name="bwX">The writer</param>
    /// <param name="data">Data to write</param>
    public static void WriteHex(BinaryWriter bwX, int data)
    {
        // write the requested data out
        bwX.Write((byte)(data / 256));
        // High byte first; only 0 to 65535 comes out exact, e.g. 300 writes 0x01 then 0x2C.
        bwX.Write((byte)(data % 256));
    }

    /// <summary>
    /// Write a byte array into the given jpeg file
    /// </summary>
    /// <param name="bwX">The writer</param>
    /// <param name="data">Array to write</param>
    /// <param name="startPos">Array start position</param>
    public static void WriteByteArray(BinaryWriter bwX, byte[] data, int startPos)
    {
        // Copies from startPos to the end; a startPos at or past the length writes nothing.
        int size = data.Length;

        // write every item out of the array
        for (int i = startPos; i < size; i++)
        {
            bwX.Write(data[i]);
        }
    }

    /// <summary>
    /// Round the given dimensions up to whole 8x8 blocks
    /// </summary>
    /// <param name="originalDim">Dimensions</param>
    public static IntVector2 GetActualDimension(IntVector2 originalDim)
    {
        int x, y;
        // Rounds each axis up to the next multiple of 8, e.g. 13 becomes 16, while 16 stays 16.
        if (originalDim.x % 8 != 0)
        {
            x = (originalDim.x / 8) * 8 + 8;
        }
        else
        {
            x = originalDim.x;
        }
        if (originalDim.y % 8 != 0)
        {
            y = (originalDim.y / 8) * 8 + 8;
        }
        else
        {
            y = originalDim.y;
        }
        return new IntVector2(x, y);
    }
}
