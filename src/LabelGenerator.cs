using UnityEngine;
using UnityEngine.UI;

//Etiqueta de una celda o encabezado de resultados
public class LabelGenerator : MonoBehaviour
{
    public Text labelText;

    public void newLabel(string text)
    {
        labelText.text = text;
    }
}
