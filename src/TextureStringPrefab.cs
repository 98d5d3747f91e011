using UnityEngine;

[System.Serializable]
public struct TextureStringData
{
    public string Char;
    public Texture2D Texture;

    public TextureStringData(string id, Texture2D texture)
    {
        Char = id;
        Texture = texture;
    }
}

public class TextureStringPrefab : MonoBehaviour
{
    [SerializeField]
    TextureStringData[] m_DataArray;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Returns the first entry whose Char starts with the given character. It returns null when
    /// there is no array or no match.
    /// </summary>
    public Texture2D GetTexture(char Char)
    {
        if(m_DataArray == null)
        {
            return null;
        }

        foreach (TextureStringData data in m_DataArray)
        {
            // Only the first character of each entry's string is compared; an empty one never
            // matches.
            if (!string.IsNullOrEmpty(data.Char) && data.Char[0] == Char)
            {
                return data.Texture;
            }
        }

        return null;
    }
}
