/*
 * Shows one group or user row with delete and edit actions. newEditableElement sets the displayed
 * key, the name and the table. Both actions branch on that table and use the displayed key text to
 * find the row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditableOption : MonoBehaviour
{
    public Text identifierEditable;
    public Text nameEditable;
    public GameObject panelEditor;
    public GameObject parentPanelEditor;
    private string table;
    private SQLManager sqlManager=new SQLManager();
    public void newEditableElement(string identifierParam, string nameParam,string table) { 
        identifierEditable.text = identifierParam;
        nameEditable.text = nameParam;
        this.table = table;
    }

    /// <summary>
    /// Any table other than "grupo" is keyed by "correo". The key is bound as a parameter, as
    /// shown.
    /// </summary>
    public void deleteElement() {
        if (table.Equals("grupo"))
        {
            sqlManager.delete(table, "id_grupo", identifierEditable.text);
        }
        else {
            sqlManager.delete(table, "correo", identifierEditable.text);
        }
        // The row object is destroyed right after the delete call, without checking any result.
        Destroy(this.gameObject);
    }

    public void editElement() {
        GameObject newEditor=Instantiate(panelEditor, GameObject.FindWithTag("MainMenuPanelParenter").transform);
        if (table.Equals("grupo"))
        {
            // The key is quote-escaped and placed between "= '" and "'". Indexing [0] requires the
            // query to return at least one row.
            List<List<string>> groupData = sqlManager.selectFromWhere("grupo", "id_grupo", "= '", identifierEditable.text.Replace("'", "''"), "'");
            string[] formCompObjects = new string[]{ groupData[0][0], groupData[0][1] };
            newEditor.GetComponent<EditPanel>().newEditPanel(2,"grupo", identifierEditable.text, formCompObjects);
        }
        else { 
           // Non-group rows are always read from and edited in "usuario", whatever table was
           // stored.
           List<List<string>> subjectData = sqlManager.selectFromWhere("usuario", "correo", "= '", identifierEditable.text.Replace("'", "''"), "'");
            string[] formCompObjects = new string[] { subjectData[0][0], subjectData[0][1],subjectData[0][2] };
            newEditor.GetComponent<EditPanel>().newEditPanel(3, "usuario", identifierEditable.text, formCompObjects);
        }
    }
}
