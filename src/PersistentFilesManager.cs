/*
 * Stores text files under Application.persistentDataPath, optionally passing content through
 * Encrypting on write and on read. Callers give relative paths, and FormatFilePath joins them to
 * the prefix with a single separator.
 */
using UnityEngine;
using System.IO;

public class PersistentFilesManager : NSSingleton< PersistentFilesManager > {
    string PathPrefix
    {
        get {
            return Application.persistentDataPath;
        }
    }

    public void PutFile( string filePath, string content, bool useEncription )
    {
        filePath = FormatFilePath( filePath );

        if ( useEncription )
        { 
            content = Encrypting.Encrypt( content );
        }

        System.IO.File.WriteAllText( filePath, content );
    }

    /// <summary>
    /// A missing file returns false with empty content. Content is decrypted only when the flag is
    /// set, so the flag must match the one used when writing.
    /// </summary>
    public bool GetFile( string filePath, out string content, bool useEncription )
    {
        filePath = FormatFilePath( filePath );

        if (!System.IO.File.Exists( filePath ))
        {
            content = string.Empty;
            return false;
        }

        content = System.IO.File.ReadAllText( filePath );

        if ( useEncription )
        { 
            content = Encrypting.Decrypt( content );
        } 

        return true;
    }

    string FormatFilePath( string filePath ) {
        // With '/' as the separator, "/save.dat" and "save.dat" both become the prefix followed by
        // "/save.dat".
        return (filePath.StartsWith( Path.DirectorySeparatorChar.ToString() )) ? PathPrefix + filePath : PathPrefix + Path.DirectorySeparatorChar + filePath;
    }
}
