// Stand-in for the Unity scene and prefabs of the program: builds in code the objects, tags and
// prefabs that the scripts' public fields and FindWithTag calls expect. Nothing is drawn.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    static GameObject Obj(string name, GameObject parent = null, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        if (tag != null) go.tag = tag;
        return go;
    }

    static T Obj<T>(string name, GameObject parent = null, string tag = null) where T : Component, new()
    {
        return Obj(name, parent, tag).AddComponent<T>();
    }

    static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static readonly Type[] uiTypes = { typeof(Text), typeof(Image), typeof(InputField), typeof(Dropdown), typeof(Button) };

    /// <summary>
    /// Fills every null public UI field of the scripts under root with a child object, named after
    /// the field, holding that component (a Button gets an Image too, as in Unity).
    /// </summary>
    static GameObject Fill(GameObject root)
    {
        foreach (MonoBehaviour script in Engine.Tree(root).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList())
        {
            foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = field.FieldType;
                if (field.GetValue(script) != null || !(type == typeof(GameObject) || type == typeof(Transform) || uiTypes.Contains(type))) continue;
                GameObject child = Obj(field.Name, script.gameObject);
                if (type == typeof(Button)) child.AddComponent<Image>();
                field.SetValue(script, type == typeof(GameObject) ? child : type == typeof(Transform) ? child.transform
                    : typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(child, null));
            }
        }
        return root;
    }

    static GameObject Prefab(GameObject go) { return Engine.MakePrefab(Fill(go)); }

    /// <summary>Builds the scene objects and prefabs; Engine.Load then wakes the scene.</summary>
    public static void Build()
    {
        Engine.loading = true;

        var serialPort = Obj<UnitySerialPort>("UnitySerialPort");
        serialPort.UpdateMethod = UnitySerialPort.LoopUpdateMethod.Coroutine;
        Engine.MakePrefab(serialPort.gameObject);

        var aCom = Obj<ACom>("ACom");
        aCom.serialPrefab = serialPort.gameObject;
        Prefab(aCom.gameObject);

        var popUp = Obj<PopUp>("PopUp");
        popUp.thisObject = popUp.gameObject;
        popUp.bodyPanel = Obj<Image>("bodyPanel", popUp.gameObject, null).gameObject;
        Prefab(popUp.gameObject);

        GameObject label = Prefab(Obj<LabelGenerator>("Label").gameObject);
        var aResult = Obj<ASetOfResult>("ASetOfResult");
        aResult.gameObject.AddComponent<Image>();
        aResult.label = label;
        Prefab(aResult.gameObject);

        var results = Obj<ResultsManager>("Results");
        results.headers = label;
        results.aResult = aResult.gameObject;
        results.popUp = popUp.gameObject;
        Prefab(results.gameObject);

        var editPanel = Obj<EditPanel>("EditPanel");
        editPanel.inputField = Engine.MakePrefab(Obj<InputField>("InputField", null, null).gameObject);
        editPanel.simpleTextLabel = Prefab(Obj<SimpleTextSetter>("SimpleText").gameObject);
        editPanel.popUp = popUp.gameObject;
        var editable = Obj<EditableOption>("EditableOption");
        editable.panelEditor = Prefab(editPanel.gameObject);
        Prefab(editable.gameObject);

        GameObject optionButton = Prefab(Obj<OptionButton>("OptionButton").gameObject);

        var cardSorting = Obj<CardSortingBox>("CardSortingBox");
        cardSorting.boxRenders = Enumerable.Range(1, 9).Select(i => Obj<Image>("boxRender" + i, cardSorting.gameObject, null).gameObject).ToArray();
        foreach (string tag in new[] { "timeLabel", "CardNumber", "trialer", "correctAnsCard" })
            Obj<Text>(tag, cardSorting.gameObject, tag);
        for (int i = 1; i <= 9; i++)
            Obj<Text>("slot" + i, cardSorting.gameObject, "slot" + i).gameObject.AddComponent<Animation>();
        cardSorting.experimentScores = results.gameObject;
        Fill(cardSorting.gameObject);
        cardSorting.playTest.interactable = cardSorting.discardButton.interactable = false;
        Prefab(cardSorting.gameObject);

        var linear = Obj<LinearMovementApparatus>("LinearMovementApparatus");
        Obj<Image>("LinearLedIndicator1", linear.gameObject, "LinearLedIndicator1");
        Obj<Image>("LinearLedIndicator2", linear.gameObject, "LinearLedIndicator2");
        Obj("ItemRecorder", linear.gameObject, "ItemRecorder");
        Obj<Text>("CurrentLocationLinear", linear.gameObject, "CurrentLocationLinear");
        linear.itemListRecord = Prefab(Obj<ElementPrefabLinear>("ElementPrefabLinear").gameObject);
        linear.globalResults = results.gameObject;
        linear.recordButton = Obj<Button>("recordButton", linear.gameObject);
        linear.recordButton.gameObject.AddComponent<Image>();
        linear.recordButton.gameObject.AddComponent<Animation>();
        Fill(linear.gameObject);
        // Dialogs and the record button start hidden; the screen shows them.
        foreach (GameObject hidden in new[] { linear.recordButton.gameObject, linear.emergentSpace, linear.blocker, linear.whatHand, linear.returnToZero,
            linear.readyToStartContinuos, linear.endOfContinuous, linear.infoRandom, linear.goToCorner, linear.goToCornerCont, linear.checkContinuous })
            Inactive(hidden);
        Prefab(linear.gameObject);

        var lcd = Obj<Virtual_LCD_Control>("Virtual_LCD_Control");
        lcd.onLoadBar_Test_inProgress = Inactive(Obj<Animation>("onLoadBar_Test_inProgress", lcd.gameObject, null).gameObject);
        Prefab(lcd.gameObject);

        var depth = Obj<DepthPerception>("DepthPerception");
        depth.experimentScores = results.gameObject;
        depth.optionButton = optionButton;
        var light = Obj<LightDiscrimination>("LightDiscrimination");
        light.experimentScores = results.gameObject;
        light.optionButton = optionButton;

        var suite = Obj<SoftSuiteConfig>("SoftSuite");
        Obj<Button>("designerTest", suite.gameObject, "DesignerTestButton").gameObject.AddComponent<Image>();
        suite.cardSortingSpecialOptions = new[] { "soundOff", "soundOn", "lightsOff", "lightsOn" }.Select(n => new Sprite { name = n }).ToArray();
        suite.popUp = popUp.gameObject;
        suite.editableElement = editable.gameObject;
        suite.cardSortingBoxTest = cardSorting.gameObject;
        suite.calibratingObj = Prefab(Obj<CalibratingPopUpHandler>("CalibratingPopUp").gameObject);
        suite.depthPerceptionTest = Prefab(depth.gameObject);
        suite.illusonatorTest = Prefab(Obj<IllusionatorTest>("IllusionatorTest").gameObject);
        suite.linearTest = linear.gameObject;
        suite.colorMixerTest = Prefab(Obj<ColorMixerTest>("ColorMixerTest").gameObject);
        suite.lightDiscrimination = Prefab(light.gameObject);
        suite.virtualControlLCDObj = lcd.gameObject;
        suite.sqlModule = Engine.MakePrefab(Obj<SQLManager>("SQLModule", null, null).gameObject);
        Fill(suite.gameObject);
        foreach (Component hidden in new Component[] { suite.lightsButton, suite.soundButton, suite.lcdControl, suite.lineSep.transform })
            Inactive(hidden.gameObject);
        Engine.MakePrefab(suite.gameObject);

        var oclock = Obj<OClockConfig>("OClock");
        Obj<Image>("CalibGround", oclock.gameObject, "CalibGround");
        Obj("CalibSensorWindow", oclock.gameObject, "CalibSensorWindow");
        Obj("OnTest", oclock.gameObject, "OnTest");
        Prefab(oclock.gameObject);

        // The scene: Main, the splash, and the canvas with the port panel and the parents that
        // the scripts find by tag.
        Obj<Main>("Main");
        var splash = Obj<SplashScreen>("SplashScreen");
        splash.splash2 = Obj<Image>("splash2", splash.gameObject);
        Inactive(splash.splash2.gameObject);
        Fill(splash.gameObject);

        GameObject canvas = Obj("Canvas", null, "MainCanvas");
        var comManager = Obj<ComManager>("ComManager", canvas);
        comManager.serialProtocol = Obj("serialProtocol", comManager.gameObject);
        comManager.aComParent = Obj("aComParent", comManager.serialProtocol).transform;
        comManager.aComPrefab = aCom.gameObject;
        comManager.softwareSuite = suite.gameObject;
        comManager.oclock = oclock.gameObject;
        foreach (string tag in new[] { "MenuParenter", "TestParent", "MainMenuPanelParenter", "Emergent" })
            Obj(tag, canvas, tag);

        Engine.Load();
    }
}
