/*
 * Runs a card-sorting test screen with nine boxes. newCardSortingBoxtest starts a session. For
 * each trial, setCard shows the card, setTrialTime records the time, and setSelectedBox records
 * the chosen box and calls auditarRespuestas, which judges the answer by test type, colours the
 * box and stores a CardSortingBoxScores row. State is static and reached through instace, so the
 * static methods act on the screen that last called newCardSortingBoxtest. Boxes are found through
 * the tags slot1 to slot9, and portSender writes to the active port whose Llave is "20011".
 * destroyThis turns the scores into table rows with a total row, passes them to a ResultsManager
 * prefab, and destroys the screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class CardSortingBox : MonoBehaviour
{
	
	private UnitySerialPort port;
	/// <summary>
	/// Chooses the judging rule in auditarRespuestas, 0 to 4; with any other value, answers that
	/// are not discarded are stored as "False".
	/// </summary>
	private static int tipoTest;
	
	/// <summary>
	/// One entry per audited answer, in order; destroyThis reads them.
	/// </summary>
	private static List<CardSortingBoxScores> scores = new List<CardSortingBoxScores>();

	private static List<string> renderHeader = new List<string>();
	private static List<string[]> renderScore = new List<string[]>();
	/// <summary>
	/// The slot Text objects filled by setCustomCells (nine) or setCustomCellStroop (six); types 1,
	/// 3 and 4 judge against them.
	/// </summary>
	private static List<GameObject> slotter=new List<GameObject>();
	/// <summary>
	/// Slot texts as they stood after the last selection; only type 2 judges against this snapshot.
	/// </summary>
	private static List<string> slotterCopy=new List<string>();
	
	public static CardSortingBox instace;
	
	private static string time;
	private static string selectedBox;
	private static string cardNumb;
	private static string colorAns;

	public GameObject experimentScores;
	
	/// <summary>
	/// index counts the cards shown by setCard, so the first card is trial 1; lastIndex holds index
	/// as it was at the last selection.
	/// </summary>
	private static int index=0;
	private static int lastIndex;
	/// <summary>
	/// Set when a trial time of "0" arrives; the next audit records the trial as a discard and
	/// clears it.
	/// </summary>
	private bool discarded=false;

	public Text box1, box2,box3,box4,box5,box6,box7,box8,box9;

	public GameObject[] boxRenders;

	public Button discardButton, playTest;

	private SesionTokenSoftSuite token= new SesionTokenSoftSuite();

	

	/// <summary>
	/// Resets the counters and clears the scores and table lists. Only type 0 fills the boxes here;
	/// other types need setCustomCells, setCustomCellStroop or setCellByCell.
	/// </summary>
	public void newCardSortingBoxtest(int tipoTest,UnitySerialPort port, SesionTokenSoftSuite token)
	{
		instace = this;
		this.token = token;
		this.port = port;
		CardSortingBox.tipoTest = tipoTest;
		if(tipoTest==0)
		{
			setCells(tipoTest);
		}
		
		index = 0;
		lastIndex = 0;
		try 
		{
			scores.Clear();
			renderHeader.Clear();
			renderScore.Clear();
		}
		catch (Exception ex)
		{
			
		}
	}
	
	
	public static void setTrialTime(string pTime)
	{
		instace.discardButton.interactable=false;
		time = pTime;	
		
		// A missing time label only prints the exception, and the time is still kept in the static
		// field.
		GameObject timeLabel = GameObject.FindWithTag("timeLabel");
		
		// A time of "0", as sent by discardItemCardNow, marks this trial discarded.
		if (pTime.Equals("0"))
		{
			instace.discarded = true;
		}

		try
		{
			timeLabel.GetComponent<Text>().text = pTime;
		}
		catch (Exception ie)
		{
			print(ie + " But from here is OK.");
		}
	}
	
	public static string getTrialTime()
	{
		return time;
	}
	

	
	
	
	
	/// <summary>
	/// lastIndex is set before the audit. The slot texts are then snapshotted into slotterCopy, and
	/// type 2 checks the next answer against that snapshot.
	/// </summary>
	public static void setSelectedBox(string pSelectedBox)
	{
		try
		{
			selectedBox = pSelectedBox;
			if (!instace.discarded)
			{
				// A selection that is not a number throws; the catch then skips the audit and
				// snapshot below.
				showBoxSelected(int.Parse(pSelectedBox));
			}

			
			GameObject cardNumber = GameObject.FindWithTag("CardNumber");
			cardNumber.GetComponent<Text>().color=Color.black;
			cardNumber.GetComponent<Text>().text = "-";
			lastIndex = index;
			auditarRespuestas();
			// The snapshot is taken after the audit, so a type 2 answer is judged against the
			// layout left by the previous selection.
			string[] slotTexts= new string[slotter.Count];
			for (int i = 0; i < slotter.Count; i++)
			{
				slotTexts[i] = slotter[i].GetComponent<Text>().text;
			}
			
			setCustomCellsCopy(slotTexts);
		}catch (Exception ex){}
	}

	public static string getSelectedBox()
	{
		return selectedBox;
	}
	
	
	public static void setCard(string number, Color colour, string colorAnswer)
	{
		instace.discardButton.interactable = true;
		instace.backWhiteAllBoxes();
		// Letters other than A, B and C leave colorAns at the previous card's colour.
		switch (colorAnswer)
		{
			case "A":
				colorAns = "BLUE";
				break;
			case "B":
				colorAns = "RED";
				break;
			case "C":
				colorAns = "GRAY";
				break;
		}

		GameObject cardNumber = GameObject.FindWithTag("CardNumber");
		
		cardNumber.GetComponent<Text>().color = colour;

		cardNumber.GetComponent<Text>().text = number;
		cardNumb = number;
		
		GameObject trialer = GameObject.FindWithTag("trialer");
		index++;
		trialer.GetComponent<Text>().text=index.ToString();

		GameObject timeLabel = GameObject.FindWithTag("timeLabel");
		GameObject correctAnsCard = GameObject.FindWithTag("correctAnsCard");
		
		try
		{
			// Resetting the time label to "-" means a selection made before setTrialTime stores
			// "-" as its time.
			timeLabel.GetComponent<Text>().text = "-";
			correctAnsCard.GetComponent<Text>().text = "-";
		}
		catch (Exception e)
		{
			print(e);
		}
		
	}


	/// <summary>
	/// All nine boxes get "----" first, then only type 0 gets the numbers 0001 to 0009.
	/// </summary>
	private void setCells(int tipoTest)
	{
		box1.text="----";
		box2.text="----";
		box3.text="----";
		box4.text="----";
		box5.text="----";
		box6.text="----";
		box7.text="----";
		box8.text="----";
		box9.text="----";
		switch (tipoTest)
		{
			//Normal TEST
			case 0:
				box1.text="0001";
				box2.text="0002";
				box3.text="0003";
				box4.text="0004";
				box5.text="0005";
				box6.text="0006";
				box7.text="0007";
				box8.text="0008";
				box9.text="0009";
				break;
		}
	}

	/// <summary>
	/// Sends "2004", marks the trial discarded with time "0", then selects box "0". The audit
	/// writes "Discard" and stores the slot as "Discard" with answer "Null". Animation and
	/// colouring are skipped while discarded, so box 0 is never used as an index.
	/// </summary>
	public void discardItemCardNow()
	{
		portSender("2004");
		setTrialTime("0");
		setSelectedBox("0");
	}
	    

	/// <summary>
	/// Each cell gets a "000" prefix, so "7" shows as "0007". Fewer than nine cells throw, and the
	/// catch leaves the slots already written in place.
	/// </summary>
	public static void setCustomCells(string[] customCells)
	{
		try
		{
			
			slotter.Clear();
			GameObject s1 = GameObject.FindWithTag("slot1");
			GameObject s2 = GameObject.FindWithTag("slot2");
			GameObject s3 = GameObject.FindWithTag("slot3");
			GameObject s4 = GameObject.FindWithTag("slot4");
			GameObject s5 = GameObject.FindWithTag("slot5");
			GameObject s6 = GameObject.FindWithTag("slot6");
			GameObject s7 = GameObject.FindWithTag("slot7");
			GameObject s8 = GameObject.FindWithTag("slot8");
			GameObject s9 = GameObject.FindWithTag("slot9");

			slotter.Add(s1);
			slotter.Add(s2);
			slotter.Add(s3);
			slotter.Add(s4);
			slotter.Add(s5);
			slotter.Add(s6);
			slotter.Add(s7);
			slotter.Add(s8);
			slotter.Add(s9);

			for (int i = 0; i < slotter.Count; i++)
			{
				slotter[i].GetComponent<Text>().text = "000" + customCells[i];
			}

			print(index+"  "+lastIndex);
			// A layout that arrives after an answer but before the next setCard (index equals
			// lastIndex) also refreshes the type 2 snapshot.
			if (index == lastIndex && tipoTest == 2)
			{
				print("EQUAL");
				setCustomCellsCopy(customCells);
			}
		}
		catch (Exception e)
		{
			
		}
		
	}

	/// <summary>
	/// Refills slotterCopy with the nine slot texts found by tag.
	/// </summary>
	public static void setCustomCellsCopy(string[] customCells)
	{
		try
		{
			slotterCopy.Clear();
			GameObject s1 = GameObject.FindWithTag("slot1");
			GameObject s2 = GameObject.FindWithTag("slot2");
			GameObject s3 = GameObject.FindWithTag("slot3");
			GameObject s4 = GameObject.FindWithTag("slot4");
			GameObject s5 = GameObject.FindWithTag("slot5");
			GameObject s6 = GameObject.FindWithTag("slot6");
			GameObject s7 = GameObject.FindWithTag("slot7");
			GameObject s8 = GameObject.FindWithTag("slot8");
			GameObject s9 = GameObject.FindWithTag("slot9");

			slotterCopy.Add(s1.GetComponent<Text>().text);
			slotterCopy.Add(s2.GetComponent<Text>().text);
			slotterCopy.Add(s3.GetComponent<Text>().text);
			slotterCopy.Add(s4.GetComponent<Text>().text);
			slotterCopy.Add(s5.GetComponent<Text>().text);
			slotterCopy.Add(s6.GetComponent<Text>().text);
			slotterCopy.Add(s7.GetComponent<Text>().text);
			slotterCopy.Add(s8.GetComponent<Text>().text);
			slotterCopy.Add(s9.GetComponent<Text>().text);
		}
		catch (Exception e)
		{
			
		}
		
	}

	/// <summary>
	/// Fills six slots: a single-character cell is padded ("3" becomes "0003"), while longer cells
	/// such as colour names stay as trimmed. Slots 7 to 9 show "----". slotter holds only these
	/// six, so types 3 and 4 judge against them.
	/// </summary>
	public static void setCustomCellStroop(string[] customCells)
	{
		try
		{
			slotter.Clear();
			GameObject s1 = GameObject.FindWithTag("slot1");
			GameObject s2 = GameObject.FindWithTag("slot2");
			GameObject s3 = GameObject.FindWithTag("slot3");
			GameObject s4 = GameObject.FindWithTag("slot4");
			GameObject s5 = GameObject.FindWithTag("slot5");
			GameObject s6 = GameObject.FindWithTag("slot6");


			slotter.Add(s1);
			slotter.Add(s2);
			slotter.Add(s3);
			slotter.Add(s4);
			slotter.Add(s5);
			slotter.Add(s6);


			for (int i = 0; i < slotter.Count; i++)
			{
				if (customCells[i].Trim().Length == 1)
				{
					slotter[i].GetComponent<Text>().text = "000" + customCells[i].Trim();
				}
				else
				{
					slotter[i].GetComponent<Text>().text = customCells[i].Trim();
				}
			}

			GameObject s7 = GameObject.FindWithTag("slot7");
			GameObject s8 = GameObject.FindWithTag("slot8");
			GameObject s9 = GameObject.FindWithTag("slot9");
			s7.GetComponent<Text>().text = "----";
			s8.GetComponent<Text>().text = "----";
			s9.GetComponent<Text>().text = "----";


		}
		catch (Exception e)
		{
			
		}
	}
	 
	/// <summary>
	/// Writes the nine texts as given, with no padding; slotter and the snapshot are left
	/// unchanged.
	/// </summary>
	public static void setCellByCell(string cell1, string cell2, string cell3, string cell4, string cell5,
		string cell6, string cell7, string cell8, string cell9)
			{
				GameObject s1 = GameObject.FindWithTag("slot1");
				GameObject s2 = GameObject.FindWithTag("slot2");
				GameObject s3 = GameObject.FindWithTag("slot3");
				GameObject s4 = GameObject.FindWithTag("slot4");
				GameObject s5 = GameObject.FindWithTag("slot5");
				GameObject s6 = GameObject.FindWithTag("slot6");
				GameObject s7 = GameObject.FindWithTag("slot7");
				GameObject s8 = GameObject.FindWithTag("slot8");
				GameObject s9 = GameObject.FindWithTag("slot9");

			s1.GetComponent<Text>().text=cell1;
			s2.GetComponent<Text>().text=cell2;
			s3.GetComponent<Text>().text=cell3;
			s4.GetComponent<Text>().text=cell4;
			s5.GetComponent<Text>().text=cell5;
			s6.GetComponent<Text>().text=cell6;
			s7.GetComponent<Text>().text=cell7;
			s8.GetComponent<Text>().text=cell8;
			s9.GetComponent<Text>().text=cell9;

		} 

	/// <summary>
	/// Plays the Animation on slot 1 to 9. Any other number plays nothing, and a missing tag or
	/// component is silently ignored.
	/// </summary>
	private static void showBoxSelected(int box)
	{
		try
		{
			GameObject arrow1 = GameObject.FindWithTag("slot1");
			GameObject arrow2 = GameObject.FindWithTag("slot2");
			GameObject arrow3 = GameObject.FindWithTag("slot3");
			GameObject arrow4 = GameObject.FindWithTag("slot4");
			GameObject arrow5 = GameObject.FindWithTag("slot5");
			GameObject arrow6 = GameObject.FindWithTag("slot6");
			GameObject arrow7 = GameObject.FindWithTag("slot7");
			GameObject arrow8 = GameObject.FindWithTag("slot8");
			GameObject arrow9 = GameObject.FindWithTag("slot9");

			switch (box)
			{
				case 1:
					arrow1.GetComponent<Animation>().Play();
					break;
				case 2:
					arrow2.GetComponent<Animation>().Play();
					break;
				case 3:
					arrow3.GetComponent<Animation>().Play();
					break;
				case 4:
					arrow4.GetComponent<Animation>().Play();
					break;
				case 5:
					arrow5.GetComponent<Animation>().Play();
					break;
				case 6:
					arrow6.GetComponent<Animation>().Play();
					break;
				case 7:
					arrow7.GetComponent<Animation>().Play();
					break;
				case 8:
					arrow8.GetComponent<Animation>().Play();
					break;
				case 9:
					arrow9.GetComponent<Animation>().Play();
					break;
			}
		}
		catch (Exception e)
		{
			
		}
	}

	/// <summary>
	/// box is 1-based into boxRenders: green when correct, red when wrong, unchanged while the
	/// trial is discarded.
	/// </summary>
	private void showCorrectBoxAnswer(int box, bool correct)
	{
		if (!discarded)
		{
			if (correct)
			{
				boxRenders[box - 1].GetComponent<Image>().color = new Color32(55, 225, 105, 255);
			}
			else
			{
				boxRenders[box - 1].GetComponent<Image>().color = new Color32(255, 94, 94, 255);
			}
		}
	}

	private void backWhiteAllBoxes()
	{
		for (int i = 0; i < boxRenders.Length; i++)
		{
			boxRenders[i].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
		}
	}


			/// <summary>
			/// Sends "1004" once, with none of the extra sending that startStop does.
			/// </summary>
			public void onlyStart()
			{
				portSender("1004");
			}
			
	public void startStop()
	{
		portSender("1004");
        // Stroop types 3 and 4 send "1004" a second time through portSenderDelayed with argument
        // 1.
        if(tipoTest ==3 || tipoTest ==4)
        {
            SoftSuiteConfig.instance.portSenderDelayed("1004", 1);
        }
	}

	public void destroyThis()
	{
		SoftSuiteConfig.instance.blockPanelElements(true);
		// Each stored time is parsed as an integer, so every score must hold a numeric time; a "-"
		// would throw here.
		int totalTime = 0;
		for (int i = 0; i < scores.Count; i++)
		{
			
			string[] row= new string[6];
			row[0] = scores[i].Indice.ToString();
			row[1]=scores[i].NumeroTarjeta;
			row[2]=scores[i].ColorTarjeta;
			row[3]=scores[i].TiempoPuesta;
			row[4]=scores[i].RanuraPuesta;
			row[5]=scores[i].Respuesta;

			renderScore.Add(row);
			totalTime = totalTime + int.Parse(row[3]);
		}
		// Total row: for times "850" and "1200" it holds "2050". Its last entry "True" is read as
		// a row colour, not shown as text.
		string[] blank = new string[6];
		blank[0] = "----";
		blank[1] = "----";
		blank[2] = "Total=";
		blank[3] = totalTime.ToString();
		blank[4] = "----";
		blank[5] = "True";
		renderScore.Add(blank);
		// Five headers for six-entry rows; the sixth entry is the answer flag "True", "False" or
		// "Null".
		renderHeader.Add("Trial");
		renderHeader.Add("Card Number");
		renderHeader.Add("Card Color");
		renderHeader.Add("Time (ms)");
		renderHeader.Add("Box Selected");
		
		GameObject newExperimentResultPrefab =
			Instantiate(experimentScores, GameObject.FindWithTag("TestParent").transform);
		StartCoroutine(newExperimentResultPrefab.GetComponent<ResultsManager>()
			.newExperimentResult(renderScore, renderHeader, index, token));

		
		Destroy(gameObject);
	}

	public void enablePlayButton()
	{
		playTest.interactable = true;
	}
	
	/// <summary>
	/// Each case first writes "Wrong" and paints the box red, then repaints it green on a match. An
	/// exception, for example an empty slotter in type 1, is printed and no score is stored for
	/// that trial.
	/// </summary>
	public static void auditarRespuestas()
	{
		GameObject correcto = GameObject.FindWithTag("correctAnsCard");

		try
		{
			if (!instace.discarded)
			{
				switch (tipoTest)
				{
					//Normal TEST
					case 0:
						correcto.GetComponent<Text>().text = "Wrong";
						instace.showCorrectBoxAnswer(int.Parse(selectedBox), false);

						// Type 0 compares strings: card "3" is correct only in box "3".
						if (cardNumb.Equals(selectedBox))
						{
							correcto.GetComponent<Text>().text = "Correct";
							if (!instace.discarded)
							{
								instace.showCorrectBoxAnswer(int.Parse(selectedBox), true);
							}
						}

						break;
					//BOARD TEST
					case 1:
						correcto.GetComponent<Text>().text = "Wrong";
						instace.showCorrectBoxAnswer(int.Parse(selectedBox), false);

						// The slot text is parsed as an integer, so "0007" becomes "7" and matches
						// card "7".
						if (cardNumb.Equals(
							int.Parse(slotter[int.Parse(selectedBox) - 1].GetComponent<Text>().text).ToString()))
						{
							correcto.GetComponent<Text>().text = "Correct";
							if (!instace.discarded)
							{
								instace.showCorrectBoxAnswer(int.Parse(selectedBox), true);
							}
						}

						break;
					//NORMAL TEST REVERSED ORDER
					case 2:
						correcto.GetComponent<Text>().text = "Wrong";
						instace.showCorrectBoxAnswer(int.Parse(selectedBox), false);

						// Checks against the slotterCopy snapshot, not the live slots.
						if (cardNumb.Equals(int.Parse(slotterCopy[int.Parse(selectedBox) - 1])
							.ToString()))
						{
							correcto.GetComponent<Text>().text = "Correct";
							if (!instace.discarded)
							{
								instace.showCorrectBoxAnswer(int.Parse(selectedBox), true);
							}
						}

						break;
					//STROOP TEST COLOR
					case 3:
						correcto.GetComponent<Text>().text = "Wrong";
						instace.showCorrectBoxAnswer(int.Parse(selectedBox), false);

						// Type 3 compares colour names, so card colour "RED" must land in a box
						// whose trimmed text is "RED".
						if (colorAns.Equals(slotter[int.Parse(selectedBox) - 1].GetComponent<Text>().text.Trim()))
						{
							correcto.GetComponent<Text>().text = "Correct";
							if (!instace.discarded)
							{
								instace.showCorrectBoxAnswer(int.Parse(selectedBox), true);
							}
						}

						break;
					//STROOP TEST NUMBER
					case 4:
						correcto.GetComponent<Text>().text = "Wrong";
						instace.showCorrectBoxAnswer(int.Parse(selectedBox), false);
						
						
						// Box b is paired with box b-3, and boxes 1 to 3 with box b+3. For example,
						// if box 5 holds a number, box 2 must hold the card's colour, and the
						// reverse when box 5 holds a colour.
						string shapeChecker= slotter[int.Parse(selectedBox) - 1].GetComponent<Text>().text.Trim();
						int statedNumber = 1;
						// A slot text that parses as an integer is treated as a number box;
						// otherwise it is treated as a colour box.
						bool shapeCheck= int.TryParse(shapeChecker, out statedNumber);
						
						if (shapeCheck) 
						{ 
							
						// (box + 2) % 6 is the 0-based index of the partner box: box 5 gives 1
						// (box 2), box 1 gives 3 (box 4), box 6 gives 2 (box 3).
						if (colorAns.Equals(slotter[(int.Parse(selectedBox) + 2) % 6].GetComponent<Text>().text.Trim()))
						{
							if (cardNumb.Equals(int.Parse(slotter[int.Parse(selectedBox) - 1].GetComponent<Text>().text.Trim())
								.ToString()))
							{
								correcto.GetComponent<Text>().text = "Correct";
								if (!instace.discarded)
								{
									instace.showCorrectBoxAnswer(int.Parse(selectedBox), true);
								}
							}
						}
						}
						else
						{
							if (colorAns.Equals(slotter[int.Parse(selectedBox) - 1].GetComponent<Text>().text.Trim()))
							{
								if (cardNumb.Equals(int.Parse(slotter[(int.Parse(selectedBox) + 2) % 6].GetComponent<Text>().text.Trim())
									.ToString()))
								{
									correcto.GetComponent<Text>().text = "Correct";
									if (!instace.discarded)
									{
										instace.showCorrectBoxAnswer(int.Parse(selectedBox), true);
									}
								}
							}
						}
						break;
						
						

				}
			}

			// A discard replaces any verdict and clears the flag, so the next trial is judged
			// normally.
			if (instace.discarded)
			{
				correcto.GetComponent<Text>().text = "Discard";
				instace.discarded = false;
			}

			CardSortingBoxScores score = new CardSortingBoxScores();
			score.Indice = index;
			score.NumeroTarjeta = cardNumb;
			score.ColorTarjeta = colorAns;
			GameObject tiempoTranscurrido = GameObject.FindWithTag("timeLabel");
			// The time comes from the label text, not from the time field, so it is "-" when no
			// time arrived after setCard.
			score.TiempoPuesta = tiempoTranscurrido.GetComponent<Text>().text;
			// Parsing and reprinting normalises the box, so "03" is stored as "3".
			score.RanuraPuesta = int.Parse(selectedBox).ToString();
			score.Respuesta = "False";

			if (correcto.GetComponent<Text>().text.Equals("Discard"))
			{
				score.RanuraPuesta = "Discard";
				score.Respuesta = "Null";
			}

			if (correcto.GetComponent<Text>().text.Equals("Correct"))
			{
				score.Respuesta = "True";
			}

			scores.Add(score);
		}
		catch (Exception exe)
		{
			print(exe.StackTrace);
		}
	}

	/// <summary>
	/// Sends to the first active port whose Llave is "20011"; with no such port, nothing is sent.
	/// </summary>
	void portSender(string message)
			    {
			     
			            for (int i = 0; i < ComManager.getActivePorts().Count; i++)
			            {
			                if (ComManager.getActivePorts()[i].Llave.Equals("20011"))
			                {
			                    ComManager.getActivePorts()[i].SendSerialDataAsLine(message);
			                    
			                    break;
			                }
			                
			            }

			    }
}

/// <summary>
/// Holds one audited answer: trial number, card number and colour, time text, box (or "Discard"),
/// and answer "True", "False" or "Null".
/// </summary>
public class CardSortingBoxScores
{
	public int Indice
	{
		get => indice;
		set => indice = value;
	}

	public string NumeroTarjeta
	{
		get => numeroTarjeta;
		set => numeroTarjeta = value;
	}

	public string ColorTarjeta
	{
		get => colorTarjeta;
		set => colorTarjeta = value;
	}

	public string TiempoPuesta
	{
		get => tiempoPuesta;
		set => tiempoPuesta = value;
	}

	public string RanuraPuesta
	{
		get => ranuraPuesta;
		set => ranuraPuesta = value;
	}

	public string Respuesta
	{
		get => respuesta;
		set => respuesta = value;
	}

	private int indice;
	private string numeroTarjeta,colorTarjeta, tiempoPuesta, ranuraPuesta,respuesta;
}
