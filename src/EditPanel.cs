/*
 * Builds an edit form for one group or user row and writes the edited values back. newEditPanel
 * must run first: it stores the table and the row's current key, then creates one prefilled input
 * per field. editElementsNow reads the inputs in creation order and rejects the form if any is
 * empty. Otherwise it sends an update keyed on the stored key, shows a popup and destroys the
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditPanel : MonoBehaviour
{
    public GameObject inputField;
    public GameObject inputParent;
    public GameObject popUp;
    public GameObject simpleTextLabel;
    private string table;
    private string lastIdentifier;
    /// <summary>
    /// Inputs are kept in creation order, which must match the column lists used in
    /// editElementsNow.
    /// </summary>
    private List<GameObject> fieldElements=new List<GameObject>();
    private SQLManager sqlManager=new SQLManager();
    private string[] labelsEditSubject= new string[] {"Email","Name","Last Name" };
    private string[] labelsEditGroup= new string[] {"Group Id","Group Name" };
    /// <summary>
    /// formPanelComponents needs at least fields entries. With 2 fields each input gets a group
    /// label and with 3 a user label, indexed by the same i; any other count gets no labels.
    /// </summary>
    public void newEditPanel(int fields, string table, string lastIdentifier, string[] formPanelComponents) {
        this.table = table;
        this.lastIdentifier = lastIdentifier;
        for (int i = 0; i < fields; i++)
        {
            if (fields == 2)
            {
                GameObject newIdentifierTextField= Instantiate(simpleTextLabel, inputParent.transform);
                newIdentifierTextField.GetComponent<SimpleTextSetter>().setTextToThis(labelsEditGroup[i]);
            }
            else if (fields == 3) {
                GameObject newIdentifierTextField = Instantiate(simpleTextLabel, inputParent.transform);
                newIdentifierTextField.GetComponent<SimpleTextSetter>().setTextToThis(labelsEditSubject[i]);
            }
            GameObject newInput = Instantiate(inputField, inputParent.transform);
            fieldElements.Add(newInput);
            newInput.GetComponent<InputField>().text=formPanelComponents[i];
        }
    }

    public void editElementsNow() {
        bool isEmpty=false;
        string[] fieldElementsString=new string[fieldElements.Count];
        for (int i = 0; i < fieldElements.Count; i++)
        {
            if (fieldElements[i].GetComponent<InputField>().text.Equals(string.Empty)){
                isEmpty = true; break;}
            fieldElementsString[i] = fieldElements[i].GetComponent<InputField>().text;
        }
       

        if (!isEmpty)
        {
            // Single quotes are doubled before the value is wrapped in quotes, so O'Neil becomes
            // 'O''Neil'; a null key yields ''.
            string escapedIdentifier = lastIdentifier == null ? null : lastIdentifier.Replace("'", "''");
            if (table.Equals("grupo"))
            {
                string[] fieldesSelected = new string[] {"id_grupo","nombre" };
                // lastIdentifier holds the key from before editing, so a changed group id still
                // matches the old row.
                sqlManager.update(table, fieldesSelected, fieldElementsString, "id_grupo", "=", "'" + escapedIdentifier + "'");
            }
            else
            {
                string[] fieldesSelected = new string[] { "correo", "nombres", "apellidos" };
                sqlManager.update(table, fieldesSelected, fieldElementsString, "correo", " = ", "'" + escapedIdentifier + "'");
            }
            GameObject emergentTextUpdateSuccess=Instantiate(popUp,GameObject.FindWithTag("Emergent").transform);
            emergentTextUpdateSuccess.GetComponent<PopUp>().newPopUp("The data has been updated. To show data updated press refresh.", PopUp.INFORMATION);
            cancelEdition();
        }
        else
        {
            GameObject emergentText = Instantiate(popUp, GameObject.FindWithTag("Emergent").transform);
            emergentText.GetComponent<PopUp>().newPopUp("No input field must be empty", PopUp.CAUTION);
        }
    }

    public void cancelEdition() {
        Destroy(this.gameObject);
    }
}
