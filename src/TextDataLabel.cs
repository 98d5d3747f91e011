/*
 * Fills a sibling UILabel once at Start with the text from a named column of the row with the
 * given ID in a named data table.
 */
using UnityEngine;
using TorroRix;

public class TextDataLabel : MonoBehaviour
{
    [SerializeField]
    public string m_Table = "UI_TEXT";
    [SerializeField]
    public string m_Col = "s_TEXT";
    [SerializeField]
    public int m_ID = 0;

    UILabel m_Label;

    // Use this for initialization
    void Start()
    {
        m_Label = GetComponent<UILabel>();

        UpdateLabel();
    }

    void UpdateLabel()
    {
        // A missing label, table, row or column leaves the label text unchanged.
        if(m_Label == null)
        {
            return;
        }

        BBDataTable table = ConstDataManager.Instance.GetTable(m_Table);
        if(table == null)
        {
            return;
        }

        BBDataRow row = table.GetRow(m_ID);
        if(row == null)
        {
            return;
        }

        if(!row.ContainField(m_Col))
        {
            return;
        }

        m_Label.text = row.Field<string>(m_Col);
    }
}
