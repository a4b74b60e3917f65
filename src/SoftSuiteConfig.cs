/*
 * Builds the main configuration screen for one piece of lab equipment, chosen by an identifier
 * string, and starts tests on it by sending command strings over the serial port whose key matches
 * that identifier. newSoftSuiteMainMenu must run first: it stores the static instance, the
 * identifier and the per-equipment list of test types that later calls rely on. Subject and group
 * records are created and listed through the SQLManager component on sqlModule, and the test form
 * dropdowns are filled from the same tables. iniciarContextoPrueba gathers the form into a session
 * token, instantiates the matching test prefab under the "TestParent" object and usually locks the
 * panel buttons until a destroy method unlocks them. Calibration uses a static list that must hold
 * the calibration prefab at index 0 before the calibration popup is added at index 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class SoftSuiteConfig : MonoBehaviour
{

    /// <summary>
    /// Set by newSoftSuiteMainMenu, not in Awake. The static calibration methods read
    /// instance.popUp, so they fail if no menu has been set up yet.
    /// </summary>
    public static SoftSuiteConfig instance;

    /// <summary>
    /// Titles shown in the header, chosen in newSoftSuiteMainMenu by the equipment identifier. Each
    /// setup branch assigns exactly one of them.
    /// </summary>
    private readonly string CARDSORTINGTITLE = "Card Sorting Box";
    private readonly string DEPTHTITLE = "Depth Perception";
    private readonly string ILLUSIONATORTITLE = "The Illusionator";
    private readonly string LINEARTITLE = "Linear Movement";
    private readonly string OCLOCKTITLE = "O'ClockIt-RT";
    private readonly string COLORMIXERTITLE = "Color Mixer";
    private readonly string LIGHTDISCRIMINATION = "Light Discrimination";
    /// <summary>
    /// Holds the last test object started by the 14015 or 13010 branches, so destroyIllusionatorExp
    /// can remove it. It is reset to null on each menu setup and after each destroy.
    /// </summary>
    private GameObject illusionatorDestroyable;

    /// <summary>
    /// Backing field for the Minimizado property. It is only read and written through that
    /// property.
    /// </summary>
    private bool minimizado;

    /// <summary>
    /// Equipment identifier from newSoftSuiteMainMenu. Compared by exact string equality in
    /// iniciarContextoPrueba, terminalInApp and iniciarCalibracion, so it must match one of the
    /// case labels exactly, such as "20011".
    /// </summary>
    private string identifier = string.Empty;

    public GameObject background;
    public GameObject lineSep;

    public Button minimizer;
    public Button calibrationButton;
    public Button consoleButton;
    public Button help;
    public Button conf;
    public Button home;
    public Button lcdControl;

    public Text title;
    public Text onConfigMessage;

    public Button listEditTabSubject;
    public Button listEditTabGroup;
    public Text labelTabSubject;
    public Text labelTabGroup;

    /// <summary>
    /// Toggle icons indexed by soundsHandle (0 off, 1 on) and lightsHandle (2 off, 3 on). The array
    /// needs at least four entries.
    /// </summary>
    public Sprite[] cardSortingSpecialOptions;
    public Button lightsButton;
    public Button soundButton;

    /// <summary>
    /// Both start true, so the first press of either toggle turns that feature off.
    /// </summary>
    private bool lightsOn = true;
    private bool soundsOn = true;

    public GameObject editableElement;
    public GameObject editableParent;

    public Dropdown typeTest;
    public Dropdown sujetos;
    public Dropdown grupos;

    public InputField correoUser;
    public InputField nameUser;
    public InputField lastNameUser;
    public InputField groupIdentifier;
    public InputField groupName;
    public InputField filenamer;
    public InputField terminalInput;

    public GameObject popUp;
    public GameObject cardSortingBoxTest;
    public GameObject calibratingObj;
    public GameObject depthPerceptionTest;
    public GameObject illusonatorTest;
    public GameObject linearTest;
    public GameObject colorMixerTest;
    public GameObject lightDiscrimination;
    public GameObject virtualControlLCDObj;
    public GameObject sqlModule;

    /// <summary>
    /// Rows currently shown in the subject or group list. clearListEditables destroys them before
    /// each refill, so the two tabs never stack their rows.
    /// </summary>
    private List<GameObject> editableElementsList = new List<GameObject>();
    /// <summary>
    /// Test type names in dropdown order. iniciarContextoPrueba indexes this list with
    /// typeTest.value, so it must stay in step with the dropdown options added by the setup
    /// methods.
    /// </summary>
    private List<string> tiposDePruebas = new List<string>();
    /// <summary>
    /// Static, so it persists across instances. Index 0 is expected to be the calibration prefab
    /// and index 1 the popup made from it; calibratingPop and endCalibrationProcess depend on that
    /// layout.
    /// </summary>
    private static List<GameObject> staticObjects = new List<GameObject>();

    /// <summary>
    /// Entry point for the screen; it must run before any other method here that uses identifier,
    /// instance or tiposDePruebas. Besides setting the title and test types, it appends
    /// calibratingObj to staticObjects only if the list lacks it, so repeated calls do not
    /// duplicate it. It ends with an information popup.
    /// </summary>
    public void newSoftSuiteMainMenu(int resWidth,int resHeight,float atach,string identifier)
    {
        // Published first so that the static calibration helpers and other objects can reach this
        // menu through instance.
        instance = this;
        illusionatorDestroyable = null;
        // Sets a windowed resolution from the caller's width and height. The false argument turns
        // fullscreen off.
        Screen.SetResolution(resWidth, resHeight, false);
        this.identifier = identifier;
        // The SQL module is cloned under the object tagged "MainCanvas". A scene with no object
        // carrying that tag makes FindWithTag return null here.
        Instantiate(sqlModule,GameObject.FindWithTag("MainCanvas").transform);

        // Each known identifier picks a title and a setup method that fills tiposDePruebas and the
        // typeTest dropdown. "H" only sets a title, so its dropdown keeps whatever options it had.
        // An unknown identifier matches no case, so the title and test list stay unchanged.
        switch (identifier)
        {
            case "20011":
                title.text = CARDSORTINGTITLE;
                setupCardSortingBox();
                break;
            case "14012":
                title.text = DEPTHTITLE;
                setupDepthPerception();
                break;
            case "14015":
                title.text = ILLUSIONATORTITLE;
                setupIllusionator();
                // Shown in the settings area for equipment that disables calibration and console
                // in its setup method.
                onConfigMessage.text = "This model equipment has no calibration and console configuration.";
                break;
            case "H":
                title.text = OCLOCKTITLE;
                break;
            case "31202":
                title.text = LINEARTITLE;
                setupLinearMovement();
                onConfigMessage.text = "This model equipment has no calibration and console configuration.";
                break;
            case "13010":
                title.text = COLORMIXERTITLE;
                setupColorMixer();
                onConfigMessage.text = "This model equipment has no calibration and console configuration.";
                break;
            case "14011":
                title.text = LIGHTDISCRIMINATION;
                setupLightDiscrimination();

                break;
        }

        //Añadiendo un elemento estático
        if (!staticObjects.Contains(calibratingObj)) staticObjects.Add(calibratingObj);

        // Popups are parented under the object tagged "Emergent". Every popup in this class
        // follows the same Instantiate-then-newPopUp pattern with an INFORMATION or CAUTION level.
        GameObject emergencePopUp = Instantiate(popUp, GameObject.FindWithTag("Emergent").transform);
        emergencePopUp.GetComponent<PopUp>().newPopUp("Make sure your equipment is connected to the power suply and turned on", PopUp.INFORMATION);

    }

    /// <summary>
    /// Empties the subject and group input fields. It is called after successful inserts and at the
    /// end of every iniciarContextoPrueba call, whether or not a test started.
    /// </summary>
    public void limpiarInfoFormularios()
    {
        correoUser.text = string.Empty;
        nameUser.text = string.Empty;
        lastNameUser.text = string.Empty;

        groupIdentifier.text = string.Empty;
        groupName.text = string.Empty;
    }

    /// <summary>
    /// Generic toggle wired to UI buttons: an active object becomes inactive and an inactive one
    /// becomes active, judged by its own activeSelf flag.
    /// </summary>
    public void showHideElement(GameObject obj)
    {
        obj.SetActive(!obj.activeSelf);
    }

    /// <summary>
    /// Creates a subject only when email, name and last name are all non-empty and no usuario row
    /// already has that email. Each outcome shows exactly one popup: success, duplicate or missing
    /// fields.
    /// </summary>
    public void newSubject()
    {
        if (correoUser.text != string.Empty && nameUser.text != string.Empty 
            && lastNameUser.text != string.Empty)
        {

            // Looks up rows whose correo equals the typed email. Single quotes in the email are
            // doubled before it is wrapped in quotes, so a value like o'x becomes 'o''x' inside
            // the condition.
            List<List<string>> currentRecord = sqlModule.GetComponent<SQLManager>().selectFromWhere("usuario", "correo","= '"
                                                                                                        , correoUser.text.Replace("'", "''"), "'");

            if (currentRecord.Count == 0)
            {

                // Insert values are positional: email, name, last name, an empty string and "0".
                // Their order must match the column order SQLManager.insertOn uses for the usuario
                // table.
                string[] data = { correoUser.text, nameUser.text, lastNameUser.text,string.Empty,
                "0" };

                sqlModule.GetComponent<SQLManager>().insertOn("usuario", data);
                // The form is cleared only on success, so after a duplicate or missing-field
                // warning the user can correct the typed values.
                limpiarInfoFormularios();
                GameObject emergencePopUp = Instantiate(popUp, GameObject.FindWithTag("Emergent").transform);
                emergencePopUp.GetComponent<PopUp>().newPopUp("The subject has been created succesfully.", PopUp.INFORMATION);
            }
            else
            {
                GameObject emergencePopUp = Instantiate(popUp, GameObject.FindWithTag("Emergent").transform);
                emergencePopUp.GetComponent<PopUp>().newPopUp("A subject using the email: \"" 
                                                                + correoUser.text + "\" already exists.", PopUp.CAUTION);
            }
        }
        else
        {
            GameObject emergencePopUp = Instantiate(popUp, GameObject.FindWithTag("Emergent").transform);
            emergencePopUp.GetComponent<PopUp>().newPopUp("It is necessary to fill in the fields to continue", PopUp.CAUTION);
        }
    }

    /// <summary>
    /// Same flow as newSubject, for the grupo table. The identifier must be unique in id_grupo, and
    /// both the identifier and the name are required.
    /// </summary>
    public void newGroup()
    {
        if (groupIdentifier.text != string.Empty && groupName.text != string.Empty)
        {

            // Quotes in the group identifier are doubled the same way as the email in newSubject
            // before it becomes part of the where condition.
            List<List<string>> currentRecord = sqlModule.GetComponent<SQLManager>().selectFromWhere("grupo", "id_grupo", "= '", groupIdentifier.text.Replace("'", "''"), "'");

            if (currentRecord.Count == 0)
            {

                string[] data = { groupIdentifier.text, groupName.text };

                sqlModule.GetComponent<SQLManager>().insertOn("grupo", data);
                limpiarInfoFormularios();
                GameObject emergencePopUp = Instantiate(popUp, GameObject.FindWithTag("Emergent").transform);
                emergencePopUp.GetComponent<PopUp>().newPopUp("The group has been created succesfully.", PopUp.INFORMATION);
            }
            else
            {
                GameObject emergencePopUp = Instantiate(popUp, GameObject.FindWithTag("Emergent").transform);
                emergencePopUp.GetComponent<PopUp>().newPopUp("The group identified as \"" + groupIdentifier.text + "\" already exists.", PopUp.CAUTION);
            }
        }
        else
        {
            GameObject emergencePopUp = Instantiate(popUp, GameObject.FindWithTag("Emergent").transform);
            emergencePopUp.GetComponent<PopUp>().newPopUp("It is necessary to fill in the fields to continue",PopUp.CAUTION);
        }

    }

    /** INICIO ADMINISTRACIÓN DE USUARIOS Y GRUPOS **/

    public void listSubjects() {
        // Highlights the subject tab as selected (white with black label) and paints the group tab
        // blue (40,170,225) with a white label. listGroups applies the mirror image.
        ColorBlock nuevaPestania = listEditTabSubject.colors;
        nuevaPestania.normalColor = Color.white;
        listEditTabSubject.colors = nuevaPestania;
        labelTabSubject.color = Color.black;

        ColorBlock tabGroup = listEditTabGroup.colors;
        tabGroup.normalColor = new Color32(40, 170, 225, 255);
        listEditTabGroup.colors = tabGroup;
        labelTabGroup.color = Color.white;

        // Old rows are destroyed before the new query, so switching tabs replaces the list instead
        // of appending to it.
        clearListEditables();

        List<List<string>> currentRecord = sqlModule.GetComponent<SQLManager>().selectFrom("usuario");

        for (int i = 0; i < currentRecord.Count; i++)
        {
            GameObject editablesObj = Instantiate(editableElement, editableParent.transform);
            // Column 0 is passed as the row key and columns 1 and 2 are joined with a space as the
            // visible label. For example, a row with "x", "First" and "Last" in those columns
            // shows "First Last" and is keyed by "x". The third argument tells EditableOption
            // which table the row came from.
            editablesObj.GetComponent<EditableOption>().newEditableElement(currentRecord[i][0],
                                        currentRecord[i][1] + " " + currentRecord[i][2],"usuario");
            editableElementsList.Add(editablesObj);
        }
        
    }

    public void listGroups() {
        ColorBlock nuevaPestania = listEditTabGroup.colors;
        nuevaPestania.normalColor = Color.white;
        listEditTabGroup.colors = nuevaPestania;
        labelTabGroup.color = Color.black;

        ColorBlock tabGroup = listEditTabSubject.colors;
        tabGroup.normalColor = new Color32(40, 170, 225, 255);
        listEditTabSubject.colors = tabGroup;
        labelTabSubject.color = Color.white;

        clearListEditables();

        List<List<string>> currentRecord = sqlModule.GetComponent<SQLManager>().selectFrom("grupo");

        for (int i = 0; i < currentRecord.Count; i++)
        {
            GameObject editablesObj = Instantiate(editableElement, editableParent.transform);
            // Groups show column 1 as the label and use column 0, the group identifier, as the
            // key.
            editablesObj.GetComponent<EditableOption>().newEditableElement(currentRecord[i][0],
                                        currentRecord[i][1],"grupo");
            editableElementsList.Add(editablesObj);
        }
    }

    /// <summary>
    /// Destroys every listed row object, then empties the list. Destroy in Unity takes effect at
    /// the end of the frame, but the list is cleared at once.
    /// </summary>
    private void clearListEditables() {
        for (int i = 0; i < editableElementsList.Count; i++)
        {
            Destroy(editableElementsList[i]);
        }
        editableElementsList.Clear();
    }

    /** FIN ADMINISTRACIÓN DE USUARIOS Y GRUPOS **/

    /** INICIO DIÁLOGO DE PRUEBA **/

    public void actualizarFormularioPrueba() {

        // Rebuilds the subject and group dropdowns of the test form from the database. Both are
        // cleared first, so calling this repeatedly never duplicates options.
        sujetos.ClearOptions();
        grupos.ClearOptions();


        List<string> currentRecordsUsers = new List<string>();
        List<string> currentRecordsSubject = new List<string>();
        try
        {
            List<List<string>> currentRecord = sqlModule.GetComponent<SQLManager>().selectFrom("usuario");

            for (int i = 0; i < currentRecord.Count; i++)
            {
                // Subject options use the same "name lastname" label as listSubjects. Only the
                // label reaches the session token, not the row key.
                currentRecordsUsers.Add(currentRecord[i][1] + " " + currentRecord[i][2]);
            }
            currentRecord = sqlModule.GetComponent<SQLManager>().selectFrom("grupo");

            for (int i = 0; i < currentRecord.Count; i++)
            {
                currentRecordsSubject.Add(currentRecord[i][1]);
            }
        }
        catch (Exception e)
        {
            // A failing query is only logged. Any names collected before the failure are still
            // added below, so a dropdown may come out partially filled or empty.
            print(e.StackTrace);
        }
        sujetos.AddOptions(currentRecordsUsers);
        grupos.AddOptions(currentRecordsSubject);
    }

    /** Configuraciones individuales según equipos**/

    private void setupCardSortingBox()
    {
        // Five card sorting modes. Their order matters: iniciarContextoPrueba maps dropdown index
        // 0 to 4 to specific serial commands.
        tiposDePruebas.Add("Classic");
        tiposDePruebas.Add("Random");
        tiposDePruebas.Add("Memory");
        tiposDePruebas.Add("Stroop-Colors");
        tiposDePruebas.Add("Stroop-Numbers & Colors");

        typeTest.ClearOptions();
        typeTest.AddOptions(tiposDePruebas);
        // Every setup method disables the console button. Card sorting is the only one that also
        // shows the lights and sound toggles.
        consoleButton.interactable = false;
        lightsButton.gameObject.SetActive(true);
        soundButton.gameObject.SetActive(true);
    }

    private void setupDepthPerception()
    {
        // Depth perception keeps calibration available. Its three modes map to indices 0
        // Automatic, 1 Manual and 2 Custom in iniciarContextoPrueba.
        calibrationButton.interactable = true;
        consoleButton.interactable = false;
        tiposDePruebas.Add("Automatic");
        tiposDePruebas.Add("Manual");
        tiposDePruebas.Add("Custom");

        typeTest.ClearOptions();
        typeTest.AddOptions(tiposDePruebas);
    }

    private void setupIllusionator()
    {
        calibrationButton.interactable = false;
        tiposDePruebas.Add("Ames's Window");
        tiposDePruebas.Add("Illusion Disk");
        typeTest.ClearOptions();
        typeTest.AddOptions(tiposDePruebas);
        consoleButton.interactable = false;
    }

    private void setupLinearMovement() {
        // Linear movement is the only setup that shows the LCD control button and the line
        // separator.
        lcdControl.gameObject.SetActive(true);

        lineSep.SetActive(true);
        calibrationButton.interactable = false;
        tiposDePruebas.Add("Classic");
        tiposDePruebas.Add("Mirror Continuous test");
        tiposDePruebas.Add("Random Test");
        typeTest.ClearOptions();
        typeTest.AddOptions(tiposDePruebas);
        consoleButton.interactable = false;
    }

    private void setupColorMixer() {
        calibrationButton.interactable = false;
        tiposDePruebas.Add("Classic");
        tiposDePruebas.Add("Custom");
        typeTest.ClearOptions();
        typeTest.AddOptions(tiposDePruebas);
        consoleButton.interactable = false;
    }

    private void setupLightDiscrimination() {
        // Light discrimination enables calibration. iniciarContextoPrueba refuses to start it when
        // the setuplight table is empty.
        calibrationButton.interactable = true;
        tiposDePruebas.Add("Classic Experiment");
        tiposDePruebas.Add("Custom Experiment");
        typeTest.ClearOptions();
        typeTest.AddOptions(tiposDePruebas);
        consoleButton.interactable = false;
    }

    public void goContactUS()
    {
        // Opens a fixed web page in the system browser.
        Application.OpenURL("https://www.labvendor.example/contact.php");
    }

    /// <summary>
    /// Enables or disables the help, configuration and home buttons together. iniciarContextoPrueba
    /// passes false when a test starts, and destroyIllusionatorExp passes true.
    /// </summary>
    public void blockPanelElements(bool state) {
        help.interactable = state;
        conf.interactable = state;
        home.interactable = state;
    }

    /// <summary>
    /// Starts a test only when a file name is typed; otherwise it shows a caution popup. The
    /// session token takes the selected test name, group label, subject label and file name, so
    /// both dropdowns need at least one option. Then only the block whose identifier matches does
    /// work, and each block sends its commands to the first active port whose Llave equals the same
    /// identifier. If no such port exists, no test object is created, yet the panel may still be
    /// locked.
    /// </summary>
    public void iniciarContextoPrueba() {
        print("CURRENT " + typeTest.value);

        // Starts true. It is set to false for depth perception without calibration and always for
        // light discrimination, so those cases leave the panel buttons usable.
        bool flag_blockPrincipalElements = true;


        if (filenamer.text != string.Empty)
        {

            SesionTokenSoftSuite sesionToken = new SesionTokenSoftSuite();

            // typeTest.value indexes tiposDePruebas directly. This only lines up because the setup
            // methods fill the dropdown from the same list in the same order.
            sesionToken.Test = tiposDePruebas[typeTest.value];
            sesionToken.Group = grupos.options[grupos.value].text;
            sesionToken.Subject = sujetos.options[sujetos.value].text;
            sesionToken.FileName = filenamer.text;

            if (identifier.Equals("20011"))
            {
                sesionToken.Equipment = "Card Sorting Box";
                // Card sorting sends "1001", "1002" or "1003" for modes 0, 1 and 2. Modes 3 and 4
                // both send "1005" and then schedule a second command. Each branch stops at the
                // first matching port.
                if (typeTest.value == 0)
                {
                    for (int i = 0; i < ComManager.getActivePorts().Count; i++)
                    {
                        if (ComManager.getActivePorts()[i].Llave.Equals("20011"))
                        {
                            ComManager.getActivePorts()[i].SendSerialDataAsLine("1001");
                            GameObject nuevaPrueba = Instantiate(cardSortingBoxTest, GameObject.FindWithTag("TestParent").transform);
                            nuevaPrueba.GetComponent<CardSortingBox>().newCardSortingBoxtest(typeTest.value,
                                ComManager.getActivePorts()[i],
                                sesionToken);
                            break;
                        }
                    }
                }
                else if (typeTest.value == 1)
                {
                    for (int i = 0; i < ComManager.getActivePorts().Count; i++)
                    {
                        if (ComManager.getActivePorts()[i].Llave.Equals("20011"))
                        {
                            ComManager.getActivePorts()[i].SendSerialDataAsLine("1002");
                            GameObject nuevaPrueba = Instantiate(cardSortingBoxTest, GameObject.FindWithTag("TestParent").transform);
                            nuevaPrueba.GetComponent<CardSortingBox>().newCardSortingBoxtest(typeTest.value,
                                ComManager.getActivePorts()[i], sesionToken);
                            break;
                        }
                    }
                }
                else if (typeTest.value == 2)
                {

                    for (int i = 0; i < ComManager.getActivePorts().Count; i++)
                    {
                        if (ComManager.getActivePorts()[i].Llave.Equals("20011"))
                        {
                            ComManager.getActivePorts()[i].SendSerialDataAsLine("1003");
                            GameObject nuevaPrueba = Instantiate(cardSortingBoxTest, GameObject.FindWithTag("TestParent").transform);
                            nuevaPrueba.GetComponent<CardSortingBox>().newCardSortingBoxtest(typeTest.value,
                                ComManager.getActivePorts()[i],
                                sesionToken);
                            break;
                        }
                    }
                }
                else if (typeTest.value == 3)
                {
                    for (int i = 0; i < ComManager.getActivePorts().Count; i++)
                    {
                        if (ComManager.getActivePorts()[i].Llave.Equals("20011"))
                        {
                            ComManager.getActivePorts()[i].SendSerialDataAsLine("1005");
                            // A coroutine on this component sends "1015" using 3f as its second
                            // argument, the same kind of value portSenderDelayed passes on. Mode 4
                            // is identical except that it sends "1025".
                            StartCoroutine(ComManager.getActivePorts()[i].SendSerialData("1015", 3f));
                            GameObject nuevaPrueba = Instantiate(cardSortingBoxTest, GameObject.FindWithTag("TestParent").transform);
                            nuevaPrueba.GetComponent<CardSortingBox>().newCardSortingBoxtest(typeTest.value,
                                ComManager.getActivePorts()[i], sesionToken);
                            break;
                        }
                    }
                }
                else if (typeTest.value == 4)
                {
                    for (int i = 0; i < ComManager.getActivePorts().Count; i++)
                    {
                        if (ComManager.getActivePorts()[i].Llave.Equals("20011"))
                        {
                            ComManager.getActivePorts()[i].SendSerialDataAsLine("1005");
                            StartCoroutine(ComManager.getActivePorts()[i].SendSerialData("1025", 3f));
                            GameObject nuevaPrueba = Instantiate(cardSortingBoxTest, GameObject.FindWithTag("TestParent").transform);
                            nuevaPrueba.GetComponent<CardSortingBox>().newCardSortingBoxtest(typeTest.value,
                                ComManager.getActivePorts()[i],
                                sesionToken);
                            break;
                        }
                    }

                }
            }

            //Cuando ya se cuenta con calibraciones de depth perception
            if (consultaCalibValues().Count > 0)
            {
                if (identifier.Equals("14012"))
                {
                    sesionToken.Equipment = "Depth Perception";
                    if (typeTest.value == 2)
                    {
                        for (int i = 0; i < ComManager.getActivePorts().Count; i++)
                        {
                            if (ComManager.getActivePorts()[i].Llave.Equals("14012"))
                            {
                                // Depth modes send 1001 for index 0, 1004 for index 1 and 1008 for
                                // index 2. These are separate if statements, but typeTest.value
                                // can match only one of them.
                                ComManager.getActivePorts()[i].SendSerialDataAsLine("1008");
                                GameObject nuevaPrueba = Instantiate(depthPerceptionTest, GameObject.FindWithTag("TestParent").transform);
                                // InvariantCulture makes a stored value like "0.5" parse to 0.5
                                // even where the system locale uses a comma as the decimal
                                // separator. The mode is passed to the test as a string, for
                                // example "2" for Custom.
                                nuevaPrueba.GetComponent<DepthPerception>().newDepthPerceptionTest(typeTest.value.ToString(),
                                sesionToken, float.Parse(consultaCalibValues()[0][3], CultureInfo.InvariantCulture), float.Parse(consultaCalibValues()[0][2], CultureInfo.InvariantCulture));
                                break;
                            }
                        }
                    }
                    if (typeTest.value == 1)
                    {
                        for (int i = 0; i < ComManager.getActivePorts().Count; i++)
                        {
                            if (ComManager.getActivePorts()[i].Llave.Equals("14012"))
                            {
                                ComManager.getActivePorts()[i].SendSerialDataAsLine("1004");
                                GameObject nuevaPrueba = Instantiate(depthPerceptionTest, GameObject.FindWithTag("TestParent").transform);
                                nuevaPrueba.GetComponent<DepthPerception>().newDepthPerceptionTest(typeTest.value.ToString(),
                                    sesionToken, float.Parse(consultaCalibValues()[0][3], CultureInfo.InvariantCulture), float.Parse(consultaCalibValues()[0][2], CultureInfo.InvariantCulture));
                                break;
                            }
                        }
                    }
                    if (typeTest.value == 0)
                    {
                        for (int i = 0; i < ComManager.getActivePorts().Count; i++)
                        {
                            if (ComManager.getActivePorts()[i].Llave.Equals("14012"))
                            {
                                ComManager.getActivePorts()[i].SendSerialDataAsLine("1001");
                                GameObject nuevaPrueba = Instantiate(depthPerceptionTest, GameObject.FindWithTag("TestParent").transform);
                                nuevaPrueba.GetComponent<DepthPerception>().newDepthPerceptionTest(typeTest.value.ToString(),
                                    sesionToken, float.Parse(consultaCalibValues()[0][3], CultureInfo.InvariantCulture), float.Parse(consultaCalibValues()[0][2], CultureInfo.InvariantCulture));
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                if (identifier.Equals("14012"))
                {
                        GameObject emergencePopUp = Instantiate(popUp, GameObject.FindWithTag("Emergent").transform);
                        emergencePopUp.GetComponent<PopUp>().newPopUp("No calibration found. Please go to settings and press Calibrate.", PopUp.CAUTION);
                    // No depth test object is created, so the panel is left unlocked and the user
                    // can reach settings to calibrate.
                    flag_blockPrincipalElements = false;
                }
            }

            if (identifier.Equals("14015"))
            {
                sesionToken.Equipment = "Illusionator";
                if (typeTest.value == 0)
                {
                    for (int i = 0; i < ComManager.getActivePorts().Count; i++)
                    {
                        if (ComManager.getActivePorts()[i].Llave.Equals("14015"))
                        {
                            ComManager.getActivePorts()[i].SendSerialDataAsLine("1003");
                            GameObject nuevaPrueba = Instantiate(illusonatorTest, GameObject.FindWithTag("TestParent").transform);
                            nuevaPrueba.GetComponent<IllusionatorTest>().newIllusionatorTest(typeTest.value, sesionToken);
                            // Stored so destroyIllusionatorExp can later remove this test and send
                            // the stop command.
                            illusionatorDestroyable = nuevaPrueba;
                            break;
                        }
                    }
                }
                else if (typeTest.value == 1)
                {
                    for (int i = 0; i < ComManager.getActivePorts().Count; i++)
                    {
                        if (ComManager.getActivePorts()[i].Llave.Equals("14015"))
                        {
                            ComManager.getActivePorts()[i].SendSerialDataAsLine("1005");
                            GameObject nuevaPrueba = Instantiate(illusonatorTest, GameObject.FindWithTag("TestParent").transform);
                            nuevaPrueba.GetComponent<IllusionatorTest>().newIllusionatorTest(typeTest.value, sesionToken);
                            illusionatorDestroyable = nuevaPrueba;
                            break;
                        }
                    }
                }
            }

            if (identifier.Equals("31202"))
            {
                sesionToken.Equipment = "Linear Movement";
                if (typeTest.value == 0)
                {
                    for (int i = 0; i < ComManager.getActivePorts().Count; i++)
                    {
                        if (ComManager.getActivePorts()[i].Llave.Equals("31202"))
                        {
                            ComManager.getActivePorts()[i].SendSerialDataAsLine("1001");
                            GameObject nuevaPrueba = Instantiate(linearTest, GameObject.FindWithTag("TestParent").transform);
                            // Mode 0 sends "1001" and mode 2 sends "1003" before creating the
                            // test. Mode 1 creates the test without sending any command.
                            nuevaPrueba.GetComponent<LinearMovementApparatus>().newLinearMovement(typeTest.value, sesionToken);
                            break;
                        }
                    }
                }
                else if (typeTest.value == 1)
                {
                    for (int i = 0; i < ComManager.getActivePorts().Count; i++)
                    {
                        if (ComManager.getActivePorts()[i].Llave.Equals("31202"))
                        {
                            // This branch has no break, so every active port keyed "31202" gets
                            // its own test object.
                            GameObject nuevaPrueba = Instantiate(linearTest, GameObject.FindWithTag("TestParent").transform);
                            nuevaPrueba.GetComponent<LinearMovementApparatus>().newLinearMovement(typeTest.value, sesionToken);
                        }
                    }
                }
                else if (typeTest.value == 2)
                {
                    for (int i = 0; i < ComManager.getActivePorts().Count; i++)
                    {
                        if (ComManager.getActivePorts()[i].Llave.Equals("31202"))
                        {
                            ComManager.getActivePorts()[i].SendSerialDataAsLine("1003");
                            GameObject nuevaPrueba = Instantiate(linearTest, GameObject.FindWithTag("TestParent").transform);
                            nuevaPrueba.GetComponent<LinearMovementApparatus>().newLinearMovement(typeTest.value, sesionToken);
                            // Called after newLinearMovement, so the random mode is prepared only
                            // once its test object exists.
                            LinearMovementApparatus.prepareRandom();//Empieza el conteo aleatorio
                            break;
                        }
                    }
                }
            }

            if (identifier.Equals("13010")) {
                sesionToken.Equipment = "Color Mixer";
                if (typeTest.value == 0)
                {
                    for (int i = 0; i < ComManager.getActivePorts().Count; i++) {
                        if (ComManager.getActivePorts()[i].Llave.Equals("13010"))
                        {
                            ComManager.getActivePorts()[i].SendSerialDataAsLine("1001");
                            GameObject nuevaPrueba = Instantiate(colorMixerTest, GameObject.FindWithTag("TestParent").transform);
                            // Color mixer tests are also stored in illusionatorDestroyable, so
                            // destroyIllusionatorExp removes them as well. That method sends its
                            // stop command only to a "14015" port, though.
                            nuevaPrueba.GetComponent<ColorMixerTest>().newIllusionatorTest(typeTest.value, sesionToken);
                            illusionatorDestroyable = nuevaPrueba;
                            break;
                        }
                    }
                }
                else if (typeTest.value == 1)
                {
                    for (int i = 0; i < ComManager.getActivePorts().Count; i++)
                    {
                        if (ComManager.getActivePorts()[i].Llave.Equals("13010"))
                        {
                            ComManager.getActivePorts()[i].SendSerialDataAsLine("1002");
                            GameObject nuevaPrueba = Instantiate(colorMixerTest, GameObject.FindWithTag("TestParent").transform);
                            nuevaPrueba.GetComponent<ColorMixerTest>().newIllusionatorTest(typeTest.value, sesionToken);
                            illusionatorDestroyable = nuevaPrueba;
                            break;                            
                        }
                    
                    }
                }
            }

            if (identifier.Equals("14011"))
            {
                // Light discrimination never locks the panel, whether or not it starts.
                flag_blockPrincipalElements = false;
                sesionToken.Equipment = "Light Discrimination";
                List<List<string>> currentRecord = sqlModule.GetComponent<SQLManager>().selectFrom("setuplight");
                if (currentRecord.Count != 0)
                {
                    if (typeTest.value == 0)
                    {
                        for (int i = 0; i < ComManager.getActivePorts().Count; i++)
                        {
                            if (ComManager.getActivePorts()[i].Llave.Equals("14011"))
                            {
                                GameObject nuevaPrueba = Instantiate(lightDiscrimination, GameObject.FindWithTag("TestParent").transform);
                                nuevaPrueba.GetComponent<LightDiscrimination>().newLightDiscrimination(typeTest.value, Main.lightCalibValues, sesionToken);
                                // maxCalibValue is the number of rows in setuplight. For example,
                                // 5 stored calibration rows give 5. The values themselves come
                                // from Main.lightCalibValues, not from these rows.
                                nuevaPrueba.GetComponent<LightDiscrimination>().maxCalibValue = currentRecord.Count;
                                break;
                            }
                        }
                    }
                    else if (typeTest.value == 1)
                    {
                        for (int i = 0; i < ComManager.getActivePorts().Count; i++)
                        {
                            if (ComManager.getActivePorts()[i].Llave.Equals("14011"))
                            {
                                
                                GameObject nuevaPrueba = Instantiate(lightDiscrimination, GameObject.FindWithTag("TestParent").transform);
                                nuevaPrueba.GetComponent<LightDiscrimination>().newLightDiscrimination(typeTest.value, Main.lightCalibValues, sesionToken);
                                nuevaPrueba.GetComponent<LightDiscrimination>().maxCalibValue = currentRecord.Count;
                                break;                           
                            }

                        }
                    }
                }
                else
                {
                    GameObject emergencePopUp = Instantiate(popUp, GameObject.FindWithTag("Emergent").transform);
                    emergencePopUp.GetComponent<PopUp>().newPopUp("No calibration detected. Please go to settings and select calibration.", PopUp.CAUTION);
                }
            }

            // Locks help, configuration and home while a test runs. This happens even when no port
            // matched and nothing was instantiated.
            if (flag_blockPrincipalElements){
                blockPanelElements(false);
            }

        }
        else {
            GameObject emergencePopUp = Instantiate(popUp, GameObject.FindWithTag("Emergent").transform);
            emergencePopUp.GetComponent<PopUp>().newPopUp("It is necessary to fill in the fields to continue", PopUp.CAUTION);
        }
        // Runs in every path, including the early warning. It clears only the subject and group
        // fields, not filenamer.
        limpiarInfoFormularios();
    }

    /// <summary>
    /// Manual console for the depth perception equipment only. The typed text goes as one line to a
    /// port keyed with the current identifier. The field is cleared after the first send, so any
    /// later matching port sees empty text and is skipped.
    /// </summary>
    public void terminalInApp() {
        if (identifier.Equals("14012")) {
            for (int i = 0; i < ComManager.getActivePorts().Count; i++)
            {
                if (ComManager.getActivePorts()[i].Llave.Equals(identifier) && terminalInput.text != string.Empty)
                {
                    ComManager.getActivePorts()[i].SendSerialDataAsLine(terminalInput.text);
                    terminalInput.text = string.Empty;
                }
            }
        }
    }

    /** FIN DIÁLOGO DE PRUEBA **/

    /** Configuraciones de calibración **/

    private List<List<string>> consultaCalibValues() {
        // Returns every row of setupdepth. iniciarContextoPrueba treats a non-empty result as
        // proof of calibration and reads its values from row 0.
        return sqlModule.GetComponent<SQLManager>().selectFrom("setupdepth");
    }

    /** FIN Configuraciones de calibración **/

    /** Configuraciones individuales al entrar en la aplicación **/

    public void iniciarCalibracion() {
        // For depth perception, sends "1007" and deletes the setupdepth row with id 1. Until a row
        // is stored again, iniciarContextoPrueba reports that no calibration was found.
        if (identifier.Equals("14012")) {

            for (int i = 0; i < ComManager.getActivePorts().Count; i++)
            {
                if (ComManager.getActivePorts()[i].Llave.Equals("14012"))
                {
                    ComManager.getActivePorts()[i].SendSerialDataAsLine("1007");

                    sqlModule.GetComponent<SQLManager>().delete("setupdepth", "id", "1");
                }
            }
        }
        // For light discrimination, sends "1007" and clears the whole setuplight table.
        // freeQuery's boolean result only chooses which debug message is printed.
        if (identifier.Equals("14011"))
        {
            for (int i = 0; i < ComManager.getActivePorts().Count; i++)
            {
                if (ComManager.getActivePorts()[i].Llave.Equals("14011"))
                {
                    ComManager.getActivePorts()[i].SendSerialDataAsLine("1007");
                    if (sqlModule.GetComponent<SQLManager>().freeQuery("delete from setuplight"))
                    {
                        print("Entering...");
                    }
                    else
                    {
                        print("Se salto...");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Asks the current LightDiscrimination instance, if there is one, to destroy itself. Any
    /// exception is logged, and nothing propagates to the UI caller.
    /// </summary>
    public void destroyLightDiscrimination()
    {
        try
        {
            if (LightDiscrimination.instance != null)
            {
                LightDiscrimination.instance.justDestroyThis();
            }
        }
        catch (Exception e)
        {
            print(e.StackTrace);
        }
    }

    /** METODOS ESTÁTICOS **/


    public static void calibratingPop()
    {
        // Clones staticObjects[0], which should be calibratingObj added by newSoftSuiteMainMenu,
        // and appends the clone. It is expected at index 1 when endCalibrationProcess runs, so
        // calibratingPop must run once before it.
        GameObject calibratingPop = Instantiate(staticObjects[0], GameObject.FindWithTag("Emergent").transform);
        staticObjects.Add(calibratingPop);
    }

    public static void endCalibrationProcess()
    {
        try
        {
            // Destroys the popup at index 1 and removes it from the list, which restores the
            // one-element layout for the next calibration. The success popup uses instance.popUp,
            // so a menu must have been set up. Only UnityException is caught here.
            Destroy(staticObjects[1]);
            staticObjects.RemoveAt(1);
            GameObject emergencePopUp = Instantiate(instance.popUp, GameObject.FindWithTag("Emergent").transform);
            emergencePopUp.GetComponent<PopUp>().newPopUp("Calibration has done", PopUp.INFORMATION);
        }
        catch (UnityException)
        { 
        
        }
    }


    /// <summary>
    /// Does nothing unless a 14015 or 13010 test is stored. Otherwise it destroys that object,
    /// forgets it, unlocks the panel buttons and sends "0,0,1004" to the first port keyed "14015".
    /// </summary>
    public void destroyIllusionatorExp(){
        if (illusionatorDestroyable != null) {
            Destroy(illusionatorDestroyable);
            illusionatorDestroyable = null;
            blockPanelElements(true);

            for (int i = 0; i < ComManager.getActivePorts().Count; i++)
            {
                if (ComManager.getActivePorts()[i].Llave.Equals("14015"))
                {
                    ComManager.getActivePorts()[i].SendSerialDataAsLine("0,0,1004");
                    break;
                }
            }

        }
    }

    /* HOOKS */
    public bool Minimizado {
        get { return minimizado; }
        set { minimizado = value; }
    }

    /* FIN HOOKS */

    /*  MÉTODOS CardSortBox */
    public void lightsHandle()
    {
        // Flips the state first and then shows the new state. Each change sends "3000" right away,
        // "3001,1" or "3001,0" at 2.5, and "1004" at 4 through portSenderDelayed, followed by a
        // popup.
        lightsOn = !lightsOn;
        if (lightsOn)
        {
            lightsButton.GetComponent<Image>().sprite = cardSortingSpecialOptions[3];
            portSenderDelayed("3000",0);
            portSenderDelayed("3001,1", 2.5f);
            portSenderDelayed("1004", 4f);

            GameObject emergencePopUp = Instantiate(instance.popUp, GameObject.FindWithTag("Emergent").transform);
            emergencePopUp.GetComponent<PopUp>().newPopUp("Card Sorting Console lights are now ON for this session", PopUp.INFORMATION);
        }
        else
        {
            lightsButton.GetComponent<Image>().sprite = cardSortingSpecialOptions[2];
            portSenderDelayed("3000", 0);
            portSenderDelayed("3001,0", 2.5f);
            portSenderDelayed("1004", 4f);
            GameObject emergencePopUp = Instantiate(instance.popUp, GameObject.FindWithTag("Emergent").transform);
            emergencePopUp.GetComponent<PopUp>().newPopUp("Card Sorting Console lights are now OFF for this session", PopUp.INFORMATION);
        }
    }

    public void soundsHandle()
    {
        // Same three-step sequence as lightsHandle, but the middle command is "3002,1" or "3002,0"
        // and the icons come from sprites 1 and 0.
        soundsOn = !soundsOn;
        if (soundsOn)
        {
            soundButton.GetComponent<Image>().sprite = cardSortingSpecialOptions[1];
            portSenderDelayed("3000", 0);
            portSenderDelayed("3002,1", 2.5f);
            portSenderDelayed("1004", 4f);
            GameObject emergencePopUp = Instantiate(instance.popUp, GameObject.FindWithTag("Emergent").transform);
            emergencePopUp.GetComponent<PopUp>().newPopUp("Card Sorting Console sounds are now ON for this session", PopUp.INFORMATION);
        }
        else
        {
            soundButton.GetComponent<Image>().sprite = cardSortingSpecialOptions[0];
            portSenderDelayed("3000", 0);
            portSenderDelayed("3002,0", 2.5f);
            portSenderDelayed("1004", 4f);
            GameObject emergencePopUp = Instantiate(instance.popUp, GameObject.FindWithTag("Emergent").transform);
            emergencePopUp.GetComponent<PopUp>().newPopUp("Card Sorting Console sounds are now OFF for this session", PopUp.INFORMATION);
        }
    }

    /// <summary>
    /// Starts a coroutine on this component for the first active port keyed "20011" only. With no
    /// such port, the message is dropped silently. The delays in the toggles are measured from the
    /// same call, not chained.
    /// </summary>
    public void portSenderDelayed(string message, float delayer) {
        for (int i = 0; i < ComManager.getActivePorts().Count; i++)
        {
            if (ComManager.getActivePorts()[i].Llave.Equals("20011"))
            {
                StartCoroutine(ComManager.getActivePorts()[i].SendSerialData(message, delayer));
                break;
            }
        }
    }

    /*  FIN MÉTODOS CardSortBox */

    /** Métodos LCD **/
    public void openVirtualController() {
        // Disabled so that only one virtual LCD controller can be opened. It becomes clickable
        // again only through enableVirtualControllerButton.
        lcdControl.interactable = false;        
        // The controller is placed under "TestParent", like the test objects, and onInitLCD is
        // called right after it is instantiated.
        GameObject lcd_virtual = Instantiate(virtualControlLCDObj,GameObject.FindWithTag("TestParent").transform);
        lcd_virtual.GetComponent<Virtual_LCD_Control>().onInitLCD();
    }

    public void enableVirtualControllerButton() {
        // Public counterpart to openVirtualController, re-enabling the LCD button once the
        // controller is no longer open.
        lcdControl.interactable = true;
    }


    /** Fin Métodos LCD **/
}
