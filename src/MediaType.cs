/*
 * Identifies a file's media type from its leading bytes and maps it to a MIME string, which
 * IsImage and IsVideo then classify. GetMimeType compares fixed byte signatures in a set order. It
 * returns the first match, or an empty string with a logged error when none fits.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public static class MediaType
{
    // JPG/JPEG
    static readonly byte[] JPG_JPEG = new byte[3] { 255, 216, 255 };
    // PNG
    static readonly byte[] PNG = new byte[8] { 137, 80, 78, 71, 13, 10, 26, 10 };
    // WAV/AVI
    static readonly byte[] WAV_AVI = new byte[4] { 82, 73, 70, 70 };
    // MP4
    static readonly byte[] MP4 = new byte[8] { 102, 116, 121, 112, 105, 115, 111, 109 };

    /// <summary>
    /// Compared against the first seven bytes and mapped to application/x-mpegURL.
    /// </summary>
    static readonly byte[] M3U8 = new byte[7] { 35, 69, 88, 84, 77, 51, 85 };

    public static string GetMimeType(byte[] file)
    {
        string strReturn = "";
        // An empty array only logs here. Every comparison below then fails, so the unknown branch
        // logs again and the result is an empty string.
        if (file.Length == 0)
        {
            strReturn = "";
            Debug.LogError("byte array from file is null.");
        }

        // convert into IEnumerable<byte>
        // see : https://stackoverflow.com/questions/10258223/cast-byte-to-ienumerablebyte
        // see : https://docs.microsoft.com/en-us/dotnet/api/system.linq.enumerable.sequenceequal?view=netcore-2.1
        if (file.Take(3).SequenceEqual(JPG_JPEG))
        {
            strReturn = "image/jpeg";
        }
        else if (file.Take(8).SequenceEqual(PNG))
        {
            strReturn = "image/png";
        }
        else if (file.Skip(4).Take(8).SequenceEqual(MP4))
        {
            strReturn = "video/mp4";
        }
        else if (file.Take(4).SequenceEqual(WAV_AVI))
        {
            strReturn = "video/x-msvideo";
        }
        // Check type for m3u8
        else if (file.Take(7).SequenceEqual(M3U8))
        {
            strReturn = "application/x-mpegURL";
        }
        else
        {
            Debug.LogError("Unknown MimeType. Make sure it is defined in MediaType, and case is defined in GetMimeType() function");
            strReturn = "";
        }

        return strReturn;
    }

    public static bool IsImage(string mimeType)
    {
        if (mimeType == "image/jpeg" || mimeType == "image/png")
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The playlist MIME type counts as video here.
    /// </summary>
    public static bool IsVideo(string mimeType)
    {
        if (mimeType == "video/mp4" || mimeType == "video/x-msvideo" || mimeType == "application/x-mpegURL")
        {
            return true;
        }

        return false;
    }
}
