/*
 * Each test opens a window for a Card Sorting Box identification, or builds result objects by
 * hand, then checks pop-up texts, UI state and SQLite rows. Subject and Group fill and submit the
 * creation forms, PopUpText reads the latest pop-up, and SQLManager queries the tables directly,
 * so each UI step is checked against storage. Destroyed objects are checked one frame later with
 * Run(0.1f), because Unity destroys them only at the end of the frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The instrument window's own jobs: subjects, groups, the test form, results, pop-ups.</summary>
public class WindowTests
{
    [Fact]
    public void SubjectsAndGroupsAreCreatedCheckedListedEditedAndDeleted()
    {
        using (var run = new Harness(1))
        {
            SoftSuiteConfig window = run.OpenWindow("0,0,0,20011");
            // The apostrophe in the email and last name checks quoting on insert and on the
            // duplicate lookup.
            Harness.Subject(window, "o'brien@lab.org", "Ann", "O'Brien");
            Assert.Equal("The subject has been created succesfully.", Harness.PopUpText);
            Assert.Equal("", window.correoUser.text);
            Harness.Subject(window, "o'brien@lab.org", "Other", "Name");
            // Emails are unique; the second attempt is refused with the email quoted in the
            // message.
            Assert.Equal("A subject using the email: \"o'brien@lab.org\" already exists.", Harness.PopUpText);
            Harness.Subject(window, "x@lab.org", "", "Name");
            Assert.Equal("It is necessary to fill in the fields to continue", Harness.PopUpText);
            // Missing-field errors use the caution colour on the pop-up body.
            Assert.Equal((Color32)PopUp.CAUTION, (Color32)Harness.All<PopUp>().Last().bodyPanel.GetComponent<Image>().color);
            Harness.Group(window, "G'1", "Morning");
            Assert.Equal("The group has been created succesfully.", Harness.PopUpText);
            // Groups are unique by identifier, not by name: G'1 with a new name is refused.
            Harness.Group(window, "G'1", "Evening");
            Assert.Equal("The group identified as \"G'1\" already exists.", Harness.PopUpText);

            window.listSubjects();
            EditableOption row = Assert.Single(Harness.All<EditableOption>());
            // The row shows the email, and the first and last names joined by a space.
            Assert.Equal(new[] { "o'brien@lab.org", "Ann O'Brien" }, new[] { row.identifierEditable.text, row.nameEditable.text });
            row.editElement();
            EditPanel panel = Harness.Find<EditPanel>();
            // Only the fields under the panel's inputParent are edit fields, in the order email,
            // name, last name.
            List<InputField> inputs = Harness.All<InputField>().Where(i => i.transform.parent == panel.inputParent.transform).ToList();
            Assert.Equal(new[] { "o'brien@lab.org", "Ann", "O'Brien" }, inputs.Select(i => i.text));
            Assert.Equal(new[] { "Email", "Name", "Last Name" }, Harness.All<SimpleTextSetter>().Select(s => s.thisText.text));
            inputs[1].text = "";
            panel.editElementsNow();
            // An empty field refuses the whole edit, and the same panel is used again below.
            Assert.Equal("No input field must be empty", Harness.PopUpText);
            inputs[1].text = "Anna";
            inputs[0].text = "anna.o'brien@lab.org";
            panel.editElementsNow();
            run.Run(0.1f);
            Assert.True(panel == null);
            var sql = new SQLManager();
            // Changing the email edits the same row in place; the two trailing columns keep their
            // stored values.
            Assert.Equal(new[] { "anna.o'brien@lab.org", "Anna", "O'Brien", "", "0" }, Assert.Single(sql.selectFrom("usuario")));

            window.listSubjects();
            run.Run(0.1f);
            // Listing again replaces the earlier rows, so the old reference is gone one frame
            // later.
            Assert.True(row == null);
            row = Assert.Single(Harness.All<EditableOption>());
            row.deleteElement();
            // deleteElement removes the row from the table at once.
            Assert.Empty(sql.selectFrom("usuario"));

            window.listGroups();
            run.Run(0.1f);
            row = Assert.Single(Harness.All<EditableOption>());
            row.editElement();
            // The last input field is the group name; the identifier G'1 stays as the key.
            Harness.All<InputField>().Last().text = "Late";
            Harness.Find<EditPanel>().editElementsNow();
            Assert.Equal(new[] { "G'1", "Late" }, Assert.Single(sql.selectFrom("grupo")));
            row.deleteElement();
            Assert.Empty(sql.selectFrom("grupo"));
        }
    }

    [Fact]
    public void TestFormFillsItsListsAndStartsOnlyWithAFileName()
    {
        using (var run = new Harness(1))
        {
            SoftSuiteConfig window = run.OpenWindow("0,0,0,20011");
            Harness.Subject(window, "a@lab.org", "Ann", "Lee");
            Harness.Group(window, "G1", "Morning");
            // Refreshing the form fills the subject and group dropdowns from the tables.
            window.actualizarFormularioPrueba();
            Assert.Equal("Ann Lee", Assert.Single(window.sujetos.options).text);
            Assert.Equal("Morning", Assert.Single(window.grupos.options).text);

            Harness.StartTest(window, 0, "");
            // An empty file name is refused: no test is created and the panel buttons stay
            // enabled.
            Assert.Equal("It is necessary to fill in the fields to continue", Harness.PopUpText);
            Assert.Null(Harness.Find<CardSortingBox>());
            Assert.True(window.help.interactable);

            Harness.StartTest(window, 0, "s1");
            Assert.EndsWith("1001", run.Device.Received);
            Assert.Equal("TestParent", Harness.Find<CardSortingBox>().transform.parent.tag);
            // A started test sits under TestParent and disables the help, conf and home buttons.
            Assert.False(window.help.interactable || window.conf.interactable || window.home.interactable);
        }
    }

    [Fact]
    public void ResultsWindowShowsRowsSavesTheCsvAndWarnsBeforeClosingUnsaved()
    {
        using (var run = new Harness(1))
        {
            SoftSuiteConfig window = run.OpenWindow("0,0,0,20011");
            var token = new SesionTokenSoftSuite { FileName = "r1", Equipment = "Card Sorting Box", Test = "Classic", Subject = "Ann Lee", Group = "Morning" };
            GameObject prefab = window.cardSortingBoxTest.GetComponent<CardSortingBox>().experimentScores;
            // The results prefab is taken from the card sorting test and placed under TestParent
            // by hand, so no test has to run.
            var results = UnityEngine.Object.Instantiate(prefab, GameObject.FindWithTag("TestParent").transform).GetComponent<ResultsManager>();
            var rows = new List<string[]> { new[] { "1", "5", "True" }, new[] { "2", "7", "False" }, new[] { "3", "0", "Null" } };
            results.StartCoroutine(results.newExperimentResult(rows, new List<string> { "Trial", "Card" }, 3, token));
            // Of each row's three cells, only the first two become labels, except a Null verdict,
            // which is shown as text.
            Assert.Equal(new[] { "Trial", "Card", "1", "5", "2", "7", "3", "0", "Null" }, Harness.All<LabelGenerator>().Select(l => l.labelText.text));
            // True rows turn green, False rows turn red and Null rows stay white.
            Assert.Equal(new[] { "RGBA(85, 197, 81, 255)", "RGBA(255, 87, 87, 255)", "RGBA(255, 255, 255, 255)" },
                Harness.All<ASetOfResult>().Select(r => r.GetComponent<Image>().color.ToString()));

            results.closeResultPublicAccess();
            // The first close, made before saving, is answered with a warning pop-up.
            Assert.StartsWith("The results of this test have not yet been saved.", Harness.PopUpText);
            results.executeDownloadData();
            string directory = Main.DocumentsPath + Main.pathResultsSoftSuite2;
            Assert.Equal("Data has been saved succesfully. The location of your experiment is: " + directory + "/", Harness.PopUpText);
            // The CSV holds today's short date in the current culture, then equipment, test,
            // subject and group on one line each. After these come the header, a line with a
            // single space, and each row with its verdict, all ending in CRLF.
            Assert.Equal(DateTime.Today.ToShortDateString() + "\r\nCard Sorting Box\r\nClassic\r\nAnn Lee\r\nMorning\r\nTrial,Card\r\n \r\n1,5,True\r\n2,7,False\r\n3,0,Null\r\n",
                Harness.ResultsCsv("r1"));
            results.closeResultPublicAccess();
            // Once the results are saved, closing destroys them within 0.6 simulated seconds.
            run.Run(0.6f);
            Assert.True(results == null);
        }
    }

    [Fact]
    public void GlobalResultsShowBoldHeadersAndColouredRowsWithoutTheirVerdict()
    {
        using (new Harness())
        {
            // A minimal results hierarchy is built from plain objects, a cell with a text and a
            // row with an image, and both are made into prefabs for GlobalResults.
            var cell = new GameObject("cell").AddComponent<IndividualResult>();
            cell.texto = new GameObject("texto").AddComponent<Text>();
            cell.texto.transform.parent = cell.transform;
            var row = new GameObject("row").AddComponent<PanelResult>();
            row.gameObject.AddComponent<Image>();
            row.singleResult = Engine.MakePrefab(cell.gameObject);
            row.thisGrid = row.gameObject;
            var global = new GameObject("global").AddComponent<GlobalResults>();
            global.individualResult = cell.gameObject;
            global.panelResult = Engine.MakePrefab(row.gameObject);
            global.header = new GameObject("header");
            global.contentGrid = new GameObject("grid");
            global.newGlobalResults(new List<string> { "Trial", "A rather long header of a column" },
                new List<string[]> { new[] { "1", "True" }, new[] { "2", "False" }, new[] { "3", "Null" } });
            var headers = Harness.All<IndividualResult>().Where(i => i.transform.parent == global.header.transform).Select(i => i.texto).ToList();
            Assert.All(headers, t => Assert.Equal(FontStyle.Bold, t.fontStyle));
            // Only the long header switches on best fit; the short one keeps its size.
            Assert.Equal(new[] { false, true }, headers.Select(t => t.resizeTextForBestFit));
            var rows = Harness.All<PanelResult>().ToList();
            Assert.Equal(new Color32[] { PanelResult.greenResult, PanelResult.redResult, Color.white }, rows.Select(r => (Color32)r.GetComponent<Image>().color));
            // As in the results window, True and False cells are dropped from the text while Null
            // is kept.
            Assert.Equal(new[] { "1", "2", "3", "Null" }, Harness.All<IndividualResult>().Where(i => i.transform.parent != global.header.transform).Select(i => i.texto.text));
        }
    }

    [Fact]
    public void CalibratingDisablesTheTestButtonUntilCalibrationDoneWithTwoWindowsOpen()
    {
        using (var run = new Harness(2))
        {
            // Two windows are open, and the Calibrating line comes from the first device.
            SoftSuiteConfig window = run.OpenWindow("0,0,0,20011", "0,0,0,14011");
            Button designer = GameObject.FindWithTag("DesignerTestButton").GetComponent<Button>();
            run.Device.Send("Calibrating");
            run.Until(() => !designer.interactable);
            run.Run(0.1f);
            CalibratingPopUpHandler pop = Harness.Find<CalibratingPopUpHandler>();
            // The calibrating pop-up sits under the object tagged Emergent.
            Assert.Equal("Emergent", pop.transform.parent.tag);
            run.Device.Send("Calibration Done");
            run.Until(() => designer.interactable);
            run.Run(0.1f);
            Assert.True(pop == null);
            // Calibration Done re-enables the designer button, removes the pop-up and reports that
            // calibration is done.
            Assert.Equal("Calibration has done", Harness.PopUpText);
        }
    }

    [Fact]
    public void WindowControlsOpenTheContactPageTogglePanelsAndBlockButtons()
    {
        using (var run = new Harness(1))
        {
            SoftSuiteConfig window = run.OpenWindow("0,0,0,20011");
            var output = new StringWriter();
            // goContactUS is checked through standard output, where an OpenURL line appears;
            // afterwards output is set back to an auto-flushing console writer.
            Console.SetOut(output);
            window.goContactUS();
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            Assert.Contains("OpenURL https://www.labvendor.example/contact.php", output.ToString());
            window.showHideElement(window.background);
            Assert.False(window.background.activeSelf);
            // showHideElement flips the object's active state on each call.
            window.showHideElement(window.background);
            Assert.True(window.background.activeSelf);
            window.blockPanelElements(false);
            Assert.False(window.help.interactable || window.conf.interactable || window.home.interactable);
            window.blockPanelElements(true);
            Assert.True(window.help.interactable && window.conf.interactable && window.home.interactable);
        }
    }
}
