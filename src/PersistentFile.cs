/*
 * Reads and writes one named file, preferring the copy in persistent storage and falling back to a
 * bundled resource copy. GetContent tries persistent storage first unless forceLocal is set. On
 * fallback it writes the resource content into persistent storage, so later reads find it there.
 */
using UnityEngine;
using System.Xml.Serialization;

public class PersistentFile {
    private string filePath;
    private bool useEncryption;

	public PersistentFile( string filePath, bool useEncryption = true )
	{
        this.filePath = filePath;
        this.useEncryption = useEncryption;
	}
	
    public bool GetContent(out string content, bool forceLocal = false) {
        // A persistent file that exists but is empty counts as missing, so the resource copy is
        // used instead.
        if(!forceLocal && PersistentFilesManager.I.GetFile( filePath, out content, useEncryption ) && !string.IsNullOrEmpty(content))
		{
			return true;
		}
		else if(ResourcesFilesManager.I.GetFile( filePath, out content, useEncryption ))
		{
			// The resource copy is saved with the same encryption setting it will later be read
			// with.
			PersistentFilesManager.I.PutFile( filePath, content, useEncryption );
			return true;
		}
		return false;
	}
	
    public void SetContent( string content ) {
        // Empty content is still written after the warning, overwriting any earlier data.
        if (string.IsNullOrEmpty(content))
        {
            Debug.LogWarning("trying set empty data to offline file "+filePath);
        }

        PersistentFilesManager.I.PutFile( filePath, content, useEncryption );
	}
}
