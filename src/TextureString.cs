/*
 * Draws a string as a row of UITexture children, one per character, whose images come from a
 * TextureStringPrefab. SetText stores the text and calls UpdateText, which destroys surplus
 * children, updates the existing ones and creates new ones for the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextureString : MonoBehaviour
{
    [SerializeField]
    string m_Text;
    [SerializeField]
    int m_FondSize = 16;
    [SerializeField]
    int m_Depth = 0;
    [SerializeField]
    float m_CharDis = 16.0f;
    [SerializeField]
    TextureStringPrefab m_Prefab;

    List<UITexture> m_UITextureList = new List<UITexture>();

    UIGrid m_Grid;

    void Start()
    {
        if (m_Prefab == null)
        {
            return;
        }

        UpdateText();
    }

    void UpdateText()
    {
        // Surplus textures are removed from the end, so with 5 existing and a 3-character text,
        // indices 4 and then 3 are destroyed.
        if (m_UITextureList.Count > m_Text.Length)
        {
            for (int i = m_UITextureList.Count - 1; i >= m_Text.Length; --i)
            {
                UITexture tex = m_UITextureList[i];
                m_UITextureList.RemoveAt(i);
                NGUITools.Destroy(tex.gameObject);
            }
        }
        
        for (int i = 0; i < m_Text.Length; i++)
        {
            if (i < m_UITextureList.Count)
            {
                UpdateUITexture(m_UITextureList[i], m_Text[i]);
            }
            else
            {
                CreateUITexture(m_Text[i]);
            }
        }        
    }

    UITexture CreateUITexture(char Char)
    {
        if (m_Prefab == null)
        {
            return null;
        }

        GameObject go = new GameObject("char");
        go.transform.SetParent(transform, false);
        UITexture tex = go.AddComponent<UITexture>();

        m_UITextureList.Add(tex);
        Vector3 pos = tex.transform.localPosition;
        // Each new child sits m_CharDis further right than the one before, so with the default of
        // 16 the third character lands at x = 32.
        pos.x = m_CharDis * (m_UITextureList.Count - 1);
        tex.transform.localPosition = pos;

        UpdateUITexture(tex, Char);
        return tex;
    }

    void UpdateUITexture(UITexture uitex, char Char)
    {
        uitex.depth = m_Depth;
        uitex.mainTexture = m_Prefab.GetTexture(Char);

        if(uitex.mainTexture != null)
        {
            // The width is scaled by the factor that brings the image height to m_FondSize: a 32
            // by 64 image at size 16 becomes 8 wide.
            float s = (float)m_FondSize / uitex.mainTexture.height;
            uitex.height = m_FondSize;
            uitex.width = (int)(s * uitex.mainTexture.width);
        }
    }

    public void SetText(string text)
    {
        m_Text = text;

        UpdateText();
    }
}
