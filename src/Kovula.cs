/*
 * Main form of a Windows CE program that keeps a table of records, stores them as '|'-separated
 * lines in Kovula.dat beside the executable, and shows them on three tabs: a data grid, a six-week
 * month calendar and a point chart. On load it reads the file, or on first start asks for one
 * entry through DatenPflege. It then builds the grid, projects dates from the newest row and draws
 * the calendar. dtKovula feeds all three views, and SondertageBerechnen and the chart read its
 * values back through dataGrid1 cells. durchschnitt, the mean of the "Anz" column, drives both the
 * projection and the chart's reference line. The new-entry and detail menu actions rerun
 * DurchschnittBerechnen, SondertageBerechnen and KalenderAufbauen in that order, because each step
 * reads what the one before it computed.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Globalization;
using System.IO;
using Microsoft.WindowsCE.Forms;

namespace Kovula
{
	public class Kovula : Form
	{
		/// <summary>
		/// Copy of the current culture; it supplies the weekday names and formats the month title.
		/// </summary>
		private CultureInfo					ci;
		private DateTimeFormatInfo			dtfi;
		private ComponentResourceManager	resources;
		/// <summary>
		/// Filled by SondertageBerechnen. Index 0 comes from the newest row, and indices 1 to 8
		/// each lie floor(durchschnitt) days after the one before. KalenderAufbauen colors any
		/// visible day that equals an entry.
		/// </summary>
		private DateTime[]					mensTage = new DateTime[9];
		private DateTime[]					ovoTage = new DateTime[9];
		private DateTime[]					sstTage = new DateTime[9];

		/// <summary>
		/// Set by DatenLaden. DatenSichern rewrites the same path, and the info dialog receives the
		/// directory.
		/// </summary>
		private string						exeDirectory;
		private string						fileToOpen;
		/// <summary>
		/// Mean of the "Anz" column, or 28 when there are fewer than three rows.
		/// </summary>
		private double						durchschnitt;
		/// <summary>
		/// The eight field strings of the selected row, handed to DatenPflege for editing.
		/// </summary>
		private ArrayList					alDetail;
		private ArrayList					alGetDat;
		private DateTime					dtVZ;
		/// <summary>
		/// Index of the selected row. It starts at the newest row on load and follows grid clicks.
		/// </summary>
		private int							rowNr;
		/// <summary>
		/// True only after the first-start branch of DatenLaden. While it is set,
		/// SondertageBerechnen does nothing. The new and detail menu actions clear it.
		/// </summary>
		private bool						neu;
		/// <summary>
		/// Whole-number ratio of screen DPI to 96, multiplied into pixel coordinates. For example,
		/// 192 dpi gives 2, and 131 dpi gives 1.36, which rounds to 1.
		/// </summary>
		private int							dpiFaktorX;
		private int							dpiFaktorY;

		/// <summary>
		/// Weekday short names ordered Monday first, to match the calendar columns.
		/// </summary>
		private string[]					wochentag;
		private int							TageVormonat;
		private int							berTag, berMonat, berJahr;
		private DateTime					StartDatum;
		private DateTime					ersterTag;
		private DateTime					KalStart;
		private TimeSpan					diffZTage;

		private DateTime					mTag;
		private DateTime					oTag;
		/// <summary>
		/// How many of the newest rows the chart shows: 10 or 20.
		/// </summary>
		private int							anzDia;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabPage tabDiagramm;
		private System.Windows.Forms.Panel pnlDiagramm;
		private System.Windows.Forms.Button btnWechsel;
		private System.Windows.Forms.Button	btnKalMinus;
		private System.Windows.Forms.Button	btnKalPlus;
		/// <summary>
		/// lbX holds 42 day cells (six weeks of seven) and lbW the seven weekday headers.
		/// </summary>
		private System.Windows.Forms.Label	 [] lbX;
		private System.Windows.Forms.Label   [] lbW;
		private System.Windows.Forms.Label lblOvo;
		private System.Windows.Forms.Label lblMens;
		private System.Windows.Forms.Label lblSst;
		private System.Windows.Forms.Label lblZTage;
		private System.Windows.Forms.Panel pnlKalender;
		private System.Windows.Forms.Label lblMonat;
		private System.Windows.Forms.TabPage tabKalender;
		private System.Windows.Forms.DataGrid dataGrid1;
		private System.Windows.Forms.TabPage tabData;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.MainMenu menue;
		private System.Windows.Forms.MenuItem mnuNeu;
		private System.Windows.Forms.MenuItem mnuKalender;
		private System.Windows.Forms.MenuItem mnuSST;
		private System.Windows.Forms.MenuItem mnuDetail;
		private System.Windows.Forms.MenuItem mnuSave;
		private System.Windows.Forms.MenuItem mnuAbout;
		private System.Windows.Forms.MenuItem mnuMenu;
		/// <summary>
		/// Eight string columns. Dates and counts are kept as text and converted wherever they are
		/// used.
		/// </summary>
		private System.Data.DataTable		dtKovula;

		/// <summary>
		/// Runs the message loop until the form closes or Environment.Exit ends the process.
		/// </summary>
		public static void Main(string[] args)
		{
			System.Windows.Forms.Application.Run(new Kovula());
		}

		public Kovula()
		{
			InitializeComponent();
		}

		#region Events

		private void KovulaLoad(object sender, System.EventArgs e)
		{
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 270);
			
			ci = new CultureInfo(CultureInfo.CurrentCulture.Name);
			dtfi = ci.DateTimeFormat;
			resources = new ComponentResourceManager(typeof(Kovula));

			dpiFaktorX = 0;
			dpiFaktorY = 0;
			Graphics meinGraph = CreateGraphics();
			// DpiX is a float, so the division is not truncated before Math.Round.
			dpiFaktorX = Convert.ToInt32(Math.Round(meinGraph.DpiX / 96));
			dpiFaktorY = Convert.ToInt32(Math.Round(meinGraph.DpiY / 96));
			meinGraph.Dispose();
			
			neu = false;
			wochentag = new string[7];
			int zaehler = 0;

			// ShortestDayNames begins with Sunday. The first name goes to slot 6 and every later
			// name shifts down one, so "Su, Mo, Tu…" becomes "Mo…Sa, Su".
			foreach (string tagName in dtfi.ShortestDayNames)
			{
				if (zaehler == 0)
				{
					wochentag[6] = tagName;
					zaehler++;
				}
				else
				{
					wochentag[(zaehler - 1)] = tagName;
					zaehler++;
				}
			}

			for (int i = 0; i < 7; i++) lbW[i].Text = wochentag[i];

			// Order matters here: the table must be loaded before the grid is bound, and
			// SondertageBerechnen reads its dates from dataGrid1 cells, so it has to come after
			// GridAufbauen.
			try
			{
				DatenLaden();
			}
			catch (Exception ex)
			{
				MessageBox.Show("DatenLaden: " + ex.Message);
			}
			try
			{
				GridAufbauen();
			}
			catch (Exception ex)
			{
				MessageBox.Show("GridAufbauen: " + ex.Message);
			}
			// The calendar opens on the current month. StartDatum is the day KalenderAufbauen
			// highlights.
			StartDatum = DateTime.Today;
			berJahr = StartDatum.Year;
			berMonat = StartDatum.Month;
			ersterTag = new DateTime(berJahr, berMonat, 1);
			SondertageBerechnen();
			KalenderAufbauen();
			anzDia = 10;
		}

		private void DatenLaden()
		{
			try
			{
				Uri path;
				// CodeBase is a URI. LocalPath turns it into a file-system path for the directory
				// lookup.
				path = new Uri( Assembly.GetExecutingAssembly().GetName().CodeBase );
				exeDirectory = System.IO.Path.GetDirectoryName( path.LocalPath );
				fileToOpen = System.IO.Path.Combine( exeDirectory, "Kovula.dat" );

				// No data file: answering No ends the process. Yes opens DatenPflege with 28 and
				// the minimal date, because there is no earlier entry.
				if (!File.Exists(fileToOpen))
				{
					DialogResult datMeldung;
					datMeldung = MessageBox.Show(
						resources.GetString("msgBoxDatText"), resources.GetString("msgBoxDatTitel"), 
						MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
					if (datMeldung == DialogResult.No)
					{
						Environment.Exit(0);
					}
					else
					{
						neu = true;
						double dDurchschnitt = 28;
						DateTime dtDetailDatum = new DateTime(1, 1, 1);
						DatenPflege dataPflege = new DatenPflege(dDurchschnitt, dtDetailDatum);
						DialogResult frmDataResult;
						frmDataResult = dataPflege.ShowDialog();
						// Only a Yes result adds the row. The eight returned values map in order
						// onto the eight columns.
						if (frmDataResult == DialogResult.Yes)
						{
							alGetDat = dataPflege.GetDaten();

							DataRow row = dtKovula.NewRow();
							row["Start"]	 = alGetDat[0];
							row["Plan ES"]	 = alGetDat[1];
							row["Ist ES"]	 = alGetDat[2];
							row["Ort"]		 = alGetDat[3];
							row["Anz"]		 = alGetDat[4];
							row["Ausp"]		 = alGetDat[5];
							row["VBl"]		 = alGetDat[6];
							row["Bem"]		 = alGetDat[7];

							dtKovula.Rows.Add(row);						
						
						}
						else
						{
							// Cancelling the first entry ends the process, so the form never runs
							// with an empty table.
							Environment.Exit(0);
						}
						// The table now holds only the new row, so index 0 is both the first and
						// the newest row.
						rowNr = 0;
						DatenInAL();
					}
				}
				else
				{
					// Each line becomes one row. A split limit of 8 keeps any further '|' inside
					// the last field. A line with fewer than seven separators throws, and the
					// catch below shows the message; rows added before it stay in the table.
					StreamReader reader = File.OpenText(fileToOpen);					
					while(reader.Peek() > -1)
					{ 
						DataRow row		= dtKovula.NewRow();
						string LineDay	= reader.ReadLine();

						string[] strData = LineDay.Split(new char[] {'|'}, 8);
						row["Start"]	= strData[0];
						row["Plan ES"]	= strData[1];
						row["Ist ES"]	= strData[2];
						row["Ort"]		= strData[3];
						row["Anz"]		= strData[4];
						row["Ausp"]		= strData[5];
						row["VBl"]		= strData[6];
						row["Bem"]		= strData[7];
					
						dtKovula.Rows.Add(row);
					}
					reader.Close(); 					
					DurchschnittBerechnen();
					// Selects the newest row so the detail dialog opens on it.
					rowNr = dtKovula.Rows.Count - 1;
					DatenInAL();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("aus Load: " + ex.Message);
			}
		}

		private void GridAufbauen()
		{			
			// Rebuilds the table style from scratch. Each MappingName must equal a dtKovula column
			// name. Base widths add up to 323 and are scaled by dpiFaktorX.
			dataGrid1.TableStyles.Clear();
			System.Windows.Forms.DataGridTableStyle tblStyle= new System.Windows.Forms.DataGridTableStyle();

			System.Windows.Forms.DataGridTextBoxColumn aktCol;
			aktCol = new System.Windows.Forms.DataGridTextBoxColumn();	// Spalte Anfang
			aktCol.HeaderText	= resources.GetString("Col1");
			aktCol.MappingName	= "Start";
			aktCol.Width		= 45 * dpiFaktorX;
			tblStyle.GridColumnStyles.Add(aktCol);

			aktCol = new System.Windows.Forms.DataGridTextBoxColumn();	// Spalte Plan ES
			aktCol.HeaderText	= resources.GetString("Col2");
			aktCol.MappingName	= "Plan ES";
			aktCol.Width		= 45 * dpiFaktorX;
			tblStyle.GridColumnStyles.Add(aktCol);

			aktCol = new System.Windows.Forms.DataGridTextBoxColumn();	// Spalte Ist ES			
			aktCol.HeaderText	= resources.GetString("Col3");
			aktCol.MappingName	= "Ist ES";
			aktCol.Width		= 45 * dpiFaktorX;
			tblStyle.GridColumnStyles.Add(aktCol);

			aktCol = new System.Windows.Forms.DataGridTextBoxColumn();	// Spalte Ort
			aktCol.HeaderText	= resources.GetString("Col4");
			aktCol.MappingName	= "Ort";
			aktCol.Width		= 14 * dpiFaktorX;
			tblStyle.GridColumnStyles.Add(aktCol);

			aktCol = new System.Windows.Forms.DataGridTextBoxColumn();	// Spalte Anzahl
			aktCol.HeaderText	= resources.GetString("Col5");
			aktCol.MappingName	= "Anz";
			aktCol.Width		= 20 * dpiFaktorX;
			tblStyle.GridColumnStyles.Add(aktCol);

			aktCol = new System.Windows.Forms.DataGridTextBoxColumn();	// Spalte Ausspülung
			aktCol.HeaderText	= resources.GetString("Col6");
			aktCol.MappingName	= "Ausp";
			aktCol.Width		= 14 * dpiFaktorX;
			tblStyle.GridColumnStyles.Add(aktCol);

			aktCol = new System.Windows.Forms.DataGridTextBoxColumn();	// Spalte VBl
			aktCol.HeaderText	= resources.GetString("Col7");
			aktCol.MappingName	= "VBl";
			aktCol.Width		= 15 * dpiFaktorX;
			tblStyle.GridColumnStyles.Add(aktCol);

			aktCol = new System.Windows.Forms.DataGridTextBoxColumn();	// Spalte Bemerkung
			aktCol.HeaderText	= resources.GetString("Col8");
			aktCol.MappingName	= "Bem";					
			aktCol.Width		= 125 * dpiFaktorX;
			tblStyle.GridColumnStyles.Add(aktCol);

			dataGrid1.TableStyles.Add(tblStyle);
			dataGrid1.DataSource = dtKovula;

			try
			{
				// Moves the current cell to the first column of the newest row, only when there is
				// at least one row.
				if (dtKovula.Rows.Count > 0)
				{					
					dataGrid1.CurrentCell = new DataGridCell((dtKovula.Rows.Count-1), 0);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Yes saves and lets the form close. No ends the process at once through Environment.Exit,
		/// so nothing is written. Closing is never cancelled.
		/// </summary>
		private void KovulaClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			DialogResult exitMeldung;
			exitMeldung = MessageBox.Show(
				resources.GetString("msgBoxClosingText"), resources.GetString("msgBoxClosingTitel"), 
				MessageBoxButtons.YesNo , MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			
			if (exitMeldung == DialogResult.Yes)
			{
				DatenSichern();
			}
			else
			{
				Environment.Exit(0);
			}
		}

		/// <summary>
		/// Daten in Array kopieren
		/// </summary>
		private void DatenInAL()
		{
			// Copies the eight fields of row rowNr as strings. An index outside the table throws.
			alDetail=new ArrayList();
			DataRow row = dtKovula.Rows[rowNr];
			for (int i = 0; i < 8; i++)
			{
				alDetail.Add(row[i].ToString());
			}
		}

		private void DatenSichern()
		{
			try
			{
				// File.CreateText replaces the whole file, so the file always mirrors the table
				// exactly. Errors are shown and not rethrown.
				StreamWriter writer = File.CreateText(fileToOpen);							
                foreach (DataRow r in dtKovula.Rows)
				{
					// Field order must match the reader in DatenLaden, which keeps a '|' inside a
					// remark, the last field.
					string LineDay = r["Start"] + "|" + r["Plan ES"] + "|" + r["Ist ES"] + "|" +
						r["Ort"] +"|" + r["Anz"] +"|" + r["Ausp"] +"|" + r["VBl"] +"|" + r["Bem"];
					writer.WriteLine(LineDay);
				}
				writer.Close(); 
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		/// Durchschnitt errechnen
		/// </summary>
		private void DurchschnittBerechnen()
		{
			try
			{				
				// With fewer than three rows the default of 28 stands.
				if (dtKovula.Rows.Count < 3)
				{
					durchschnitt = 28;
				}
				else
				{
					// Example: "Anz" values 27, 29 and 30 give 86 / 3 = 28.67. If a value isn't
					// numeric, the conversion throws and durchschnitt stays at the 0 set here.
					durchschnitt = 0;
					int summe = 0;
					foreach (DataRow r in dtKovula.Rows)
					{
						summe += Convert.ToInt32(r["Anz"]);
					}
					durchschnitt = (double)summe / dtKovula.Rows.Count;
				}
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}
		
		private void dataGrid1Click(object sender, System.EventArgs e)
		{
			try
			{
				// Reads the row from the grid cell rather than the table, so alDetail shows the
				// values as displayed.
				System.Windows.Forms.DataGridCell myCell = dataGrid1.CurrentCell;
				rowNr = myCell.RowNumber; 
				alDetail = new ArrayList();
				for (int i = 0; i < 8; i++)
				{
					alDetail.Add(dataGrid1[rowNr, i].ToString());
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void TabControlSelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Save, detail and new are enabled only on the data tab (index 0); the calendar
			// submenu only on the calendar tab (index 1).
			if (tabControl.SelectedIndex == 0)
			{
				mnuSave.Enabled = true;
				mnuDetail.Enabled = true;
				mnuNeu.Enabled = true;
			}
			else
			{
				mnuSave.Enabled = false;
				mnuDetail.Enabled = false;
				mnuNeu.Enabled = false;
			}
			if (tabControl.SelectedIndex == 1)
			{
				mnuKalender.Enabled = true;
			}
			else
			{
				mnuKalender.Enabled = false;
			}
		}

		private void mnuAbout_Click(object sender, System.EventArgs e)
		{
			InfoScreen infoDlg = new InfoScreen(this.exeDirectory);
			infoDlg.ShowDialog();
		}

		/// <summary>
		/// Toggles sstTage coloring and the matching legend label, then redraws the calendar,
		/// because the coloring is only applied at build time.
		/// </summary>
		private void mnuSST_Click(object sender, System.EventArgs e)
		{
			if (mnuSST.Checked)
			{
				mnuSST.Checked = false;
				lblSst.Enabled = false;
			}
			else
			{
				mnuSST.Checked = true;
				lblSst.Enabled = true;
			}
			KalenderAufbauen();
		}

		private void mnuNeu_Click(object sender, System.EventArgs e)
		{
			neu = false;
			// The newest entry's start date is the reference for the new cycle; an empty table
			// has none, so the minimal date stands for it as on the first start.
			DateTime dtDetailDatum = (dtKovula.Rows.Count > 0) ? Convert.ToDateTime(dataGrid1[(dtKovula.Rows.Count - 1), 0].ToString()) : new DateTime(1, 1, 1);
			try
			{
				// Computed before the dialog so DatenPflege gets the current mean, and again
				// afterwards because the added row changes it.
				DurchschnittBerechnen();
				DatenPflege dataPflege = new DatenPflege(durchschnitt, dtDetailDatum);
				DialogResult frmDataResult;
				frmDataResult = dataPflege.ShowDialog();
				if (frmDataResult == DialogResult.Yes)
				{
					alGetDat = dataPflege.GetDaten();

					DataRow row = dtKovula.NewRow();
					row["Start"]	 = alGetDat[0];
					row["Plan ES"]	 = alGetDat[1];
					row["Ist ES"]	 = alGetDat[2];
					row["Ort"]		 = alGetDat[3];
					row["Anz"]		 = alGetDat[4];
					row["Ausp"]		 = alGetDat[5];
					row["VBl"]		 = alGetDat[6];
					row["Bem"]		 = alGetDat[7];

					dtKovula.Rows.Add(row);						
						
				}
				// Runs whether or not a row was added. It is skipped only if something above
				// throws.
				dataPflege.Dispose();
				DurchschnittBerechnen();
				SondertageBerechnen();
				KalenderAufbauen();
			}
			catch(Exception ex)
			{
				MessageBox.Show("Aus Menü Neu: " + ex.Message);
			}
		}

		private void mnuDetail_Click(object sender, System.EventArgs e)
		{
			neu = false;
			int iLast;
			// Passes 99 to DatenPflege when the selected row is the newest one, and 0 otherwise.
			if (rowNr == dtKovula.Rows.Count - 1)
			{
				iLast = 99;
			}
			else
			{
				iLast = 0;
			}
			try
			{
				// The start of the row before the selected one; the first row has none, so it gets
				// the minimal date.
				dtVZ = (rowNr > 0) ? Convert.ToDateTime(dataGrid1[(rowNr-1), 0].ToString()) : new DateTime(1, 1, 1);
				DatenPflege dataPflege = new DatenPflege(durchschnitt, alDetail, iLast, dtVZ);
				DialogResult frmDataResult;
				frmDataResult = dataPflege.ShowDialog();
				if (frmDataResult == DialogResult.Yes)
				{
					alGetDat = dataPflege.GetDaten();

					// Writes through the grid indexer into the bound row of dtKovula.
					dataGrid1[rowNr, 0]	 = alGetDat[0];
					dataGrid1[rowNr, 1]	 = alGetDat[1];
					dataGrid1[rowNr, 2]	 = alGetDat[2];
					dataGrid1[rowNr, 3]	 = alGetDat[3];
					dataGrid1[rowNr, 4]	 = alGetDat[4];
					dataGrid1[rowNr, 5]	 = alGetDat[5];
					dataGrid1[rowNr, 6]	 = alGetDat[6];
					dataGrid1[rowNr, 7]	 = alGetDat[7];
					alDetail.Clear();
					// The returned list becomes the selection data, so reopening the dialog shows
					// the edited values.
					alDetail = alGetDat;
				}

				dataPflege.Dispose();
				DurchschnittBerechnen();
				SondertageBerechnen();
				KalenderAufbauen();
			}
			catch(Exception ex)
			{
				MessageBox.Show("Menu Detail: " + ex.Message);
			}
		}

		private void mnuSave_Click(object sender, System.EventArgs e)
		{
			DatenSichern();
		}

		private void KalenderAufbauen()
		{
			// Month and year title, formatted with the current culture.
			lblMonat.Text = string.Format(ci, "{0:Y}", ersterTag);

			int zaehlerZ = 0; //Zeile
			int zaehlerS = 0; //Spalte
			int zaehlerT = 0; //Tage bis zum 1.
			KalStart = new DateTime();
			// Finds the Monday on or before the 1st, where the grid starts. DayOfWeek counts
			// Sunday as 0.
			if (ersterTag.DayOfWeek != DayOfWeek.Monday)
			{
				if (ersterTag.Month == 1)
				{
					TageVormonat = DateTime.DaysInMonth(ersterTag.Year - 1, 12);
					berMonat = 12;
					berJahr = ersterTag.Year - 1;
				}
				else
				{
					TageVormonat = DateTime.DaysInMonth(ersterTag.Year, (ersterTag.Month - 1));
					berMonat = ersterTag.Month - 1;
					berJahr = ersterTag.Year;
				}
                
				if (ersterTag.DayOfWeek != DayOfWeek.Sunday)
				{
					// Example: the 1st is a Wednesday (3) and the previous month has 30 days, so
					// 30 − 3 + 2 = 29. The grid starts on Monday the 29th and shows 29, 30, then
					// 1.
					berTag = TageVormonat - (int)ersterTag.DayOfWeek + 2;
				}
				else
				{
					// A Sunday 1st needs six days back. With 30 days in the previous month this
					// gives the 25th.
					berTag = TageVormonat - 5;
				}
                
				KalStart = new DateTime(berJahr, berMonat, berTag);                
			}
			else
			{
				KalStart = ersterTag;
			}
                
			// Anzeigetage
			for (int i = 0;i < 42; i ++)
			{
				// Column x = 5 + 31·col and row y = 21 + 28·row, both scaled. Row 0 sits below the
				// weekday headers.
				lbX[i].Location = new Point((5 + (zaehlerS * 31)) * dpiFaktorX, (21 + (28 * zaehlerZ)) * dpiFaktorY);
				lbX[i].Size = new Size(30 * dpiFaktorX, 27 * dpiFaktorY);
				lbX[i].TextAlign = ContentAlignment.TopCenter;
				lbX[i].BackColor = Color.Cornsilk;
				
				// entsprechenden Monatstag im Array
				DateTime arTag = KalStart.AddDays(i);
				// Colors are assigned in sequence and the last match wins. Weekend is replaced by
				// other-month gray, then mensTage, ovoTage and, when enabled, sstTage override in
				// that order.
				lbX[i].Text = Convert.ToString(arTag.Day);

				// Samstag und Sonntag hervorheben
				if (arTag.DayOfWeek == DayOfWeek.Sunday | arTag.DayOfWeek == DayOfWeek.Saturday)
				{
					lbX[i].BackColor = Color.LightCyan;
				}

				// Tage anderer Monate ausgrauen
				if (arTag.Month != ersterTag.Month)
				{
					lbX[i].BackColor = Color.LightGray;
				}
                
				zaehlerT++;
				zaehlerS ++;

				// After seven cells the column resets and the row advances, giving six rows for 42
				// cells.
				if (zaehlerT == 7)
				{
					zaehlerZ ++;
					zaehlerT = 0;
					zaehlerS = 0;
				}

				// aktuellen Tag Markieren
				if (arTag == StartDatum)
				{
					lbX[i].Font = new Font("Tahoma", 10, FontStyle.Bold);
					lbX[i].ForeColor = Color.Red;
					// Days since mensTage[0], for example 7 when mensTage[0] is the 3rd and today
					// is the 10th. It is updated only when today falls inside the shown six weeks;
					// otherwise the previous value is kept.
					diffZTage = arTag - mensTage[0];
				}
				else
				{
					lbX[i].Font = new Font("Tahoma", 10, FontStyle.Regular);
					lbX[i].ForeColor = Color.Black;
				}                
				
				// gefärbte Tage
                foreach (DateTime md in mensTage)
				{
					if (md == arTag)
					{
						lbX[i].BackColor = Color.Coral;
					}
				}                

                foreach (DateTime od in ovoTage)
				{
					if (od == arTag)
					{
						lbX[i].BackColor = Color.Aquamarine;
					}
				}

				if (mnuSST.Checked) 
				{
                    foreach (DateTime sd in sstTage)
					{
						if (sd == arTag)
						{
							lbX[i].BackColor = Color.CornflowerBlue;
						}
					}
				}
				// Rewritten on every pass, so the value after the last cell stands.
				lblZTage.Text = diffZTage.TotalDays + ". " + resources.GetString("lblZTage.Text");
			}
		}

		#endregion

		#region Berechnen, Formatieren
		private void SondertageBerechnen()
		{
			try
			{
				// Column 1 of the newest row seeds ovoTage and column 0 seeds mensTage. Each array
				// then steps floor(durchschnitt) days, and each sstTage entry is the ovoTage entry
				// plus 18. For example, 28.67 gives a step of 28, so a start of 1 March yields 29
				// March, 26 April, and so on.
				if (!neu)
				{
					oTag = Convert.ToDateTime(dataGrid1[(dtKovula.Rows.Count-1), 1]);
					ovoTage[0] = oTag;
					mTag = Convert.ToDateTime(dataGrid1[(dtKovula.Rows.Count-1), 0]);
					mensTage[0] = mTag;
					sstTage[0] = ovoTage[0].AddDays(18);
					for (int i = 1; i < 9; i++)
					{
						ovoTage[i] = ovoTage[i - 1].AddDays(Math.Floor(durchschnitt));
						mensTage[i] = mensTage[i - 1].AddDays(Math.Floor(durchschnitt));
						sstTage[i] = ovoTage[i].AddDays(18);
					}
					// Only index 0 is replaced by the column-2 date. Indices 1 to 8 stay projected
					// from column 1. If any cell fails to convert, the message is shown and the
					// arrays keep what was assigned before that step.
					ovoTage[0] = Convert.ToDateTime(dataGrid1[(dtKovula.Rows.Count-1), 2]);
					sstTage[0] = ovoTage[0].AddDays(18);
				}
			}
			catch(Exception e)
			{
				MessageBox.Show("SondertageBerechnen: " + e.Message);
			}
		}

		private void BtnKalMinusClick(object sender, System.EventArgs e)
		{
			// Steps back one month; January wraps to December of the previous year.
			berMonat = ersterTag.Month - 1;
			if (berMonat == 0)
			{
				berMonat = 12;
				berJahr = ersterTag.Year - 1;
			}
			else
			{
				berJahr = ersterTag.Year;
			}
			ersterTag = new DateTime(berJahr, berMonat, 1);
			KalenderAufbauen();
			lblMonat.Text = string.Format("{0:Y}", ersterTag);
		}

		private void BtnKalPlusClick(object sender, System.EventArgs e)
		{
			// Steps forward one month; December wraps to January of the next year.
			berMonat = ersterTag.Month + 1;
			if (berMonat > 12)
			{
				berMonat = 1;
				berJahr = ersterTag.Year + 1;
			}
			else
			{
				berJahr = ersterTag.Year;
			}
			ersterTag = new DateTime(berJahr, berMonat, 1);
			KalenderAufbauen();
			lblMonat.Text = string.Format("{0:Y}", ersterTag);
		}

		#endregion

		/// <summary>
		/// Plot area: a 200×200 frame at (20, 10). A value v sits at y = 200 − (v − 23)·25, so the
		/// labels 23 to 30 run from the bottom edge to y = 25.
		/// </summary>
		private void pnlDiagramm_Paint(object sender, System.Windows.Forms.PaintEventArgs pe)
		{
			// Pens für die Zeichnung
			Pen penR = new Pen(Color.Red);
			Pen penB = new Pen(Color.Blue);
			Pen penS = new Pen(Color.Black);

			// Brushes für die Zeichnung
			SolidBrush brushR = new SolidBrush(Color.Red);
			SolidBrush brushS = new SolidBrush(Color.Black);

			// Font für die Anzeige
			Font fontA = new Font("Tahoma", 8, FontStyle.Regular);

			// Panel zeichnen
			pe.Graphics.DrawRectangle(penS, 20 * dpiFaktorX, 10 * dpiFaktorY, 200 * dpiFaktorX, 200 * dpiFaktorY);

			// X Achse anzeigen
			int XW;
			for (int xi = 1; xi <= anzDia; xi++)
			{
				// Places anzDia ticks 180 / anzDia apart: 18 px for 10 entries, 9 px for 20.
				XW = (20 * dpiFaktorY) + (xi * ((18 * dpiFaktorY) * 10 / anzDia));
				pe.Graphics.DrawLine(penS, XW, (210 + 3) * dpiFaktorY, XW, (205 + 3) * dpiFaktorY);
			}

			// Y Achse anzeigen
			int Y = 23;
			int TextPosY;
			for (int yi = 0; yi < 8 ; yi++)
			{
				int WertY = (200 * dpiFaktorX) - (yi * 25 * dpiFaktorX);
				pe.Graphics.DrawLine(penS, (10 + 7) * dpiFaktorX, WertY, (15 + 7) * dpiFaktorX, WertY);
				TextPosY = WertY - (7 * dpiFaktorX);
				pe.Graphics.DrawString(Y.ToString(), fontA, brushS, 4 * dpiFaktorX, TextPosY);
				Y++;
			}

			// Mittlere Periode berechnen
			double dDur = Math.Floor(durchschnitt);
			// The fractional part becomes up to 25 px of offset. For 28.67 at factor 1: dDur = 28,
			// dToff = floor(0.667·25) = 16, so iDurY = 200 − 5·25 − 16 = 59.
			double dToff = Math.Floor((durchschnitt - dDur) * 100 / 4 * dpiFaktorY);
			int iDurY = (200 * dpiFaktorY) - (Convert.ToInt32(dDur) - 23) * (25 * dpiFaktorY) - Convert.ToInt32(dToff);
			pe.Graphics.DrawLine(penR, 20 * dpiFaktorX, iDurY, (215 + 10) * dpiFaktorX, iDurY);
			pe.Graphics.DrawString(durchschnitt.ToString(), fontA, brushR, (205 + 0) * dpiFaktorX, iDurY);

			// Diagrammpunkte
			int[] x = new int[anzDia];
			int[] y = new int[anzDia];
			int iStart;
			int iAnzDataRow;

			// Shows the newest anzDia rows, or every row when there are fewer.
			if (dtKovula.Rows.Count >= anzDia)
			{
				iStart = (dtKovula.Rows.Count - anzDia);
				iAnzDataRow = anzDia;
			}
			else
			{
				iStart = 0;
				iAnzDataRow = (dtKovula.Rows.Count);
			}

			for (int i = 0; i < iAnzDataRow; i++)
			{
				// Dot i sits in tick column i + 1, shifted by 2 px so the 5-px circle is centered.
				// For 10 entries, dot 0 is at x = 25 + 18 − 2 = 41.
				x[i] = (25 * dpiFaktorX) + ((i + 1) * ((18 * dpiFaktorX) * 10 / anzDia)) - (2 * dpiFaktorX);
				y[i] = (200 * dpiFaktorY) - (Convert.ToInt16(dataGrid1[iStart + i, 4]) - 23) * (25 * dpiFaktorY) - (2 * dpiFaktorY);
				pe.Graphics.FillEllipse(brushR, x[i], y[i], (5 * dpiFaktorX), (5 * dpiFaktorY));
			}

			// Verbindungslinien
			for (int i = 0; i < (iAnzDataRow - 1); i++)
			{
				pe.Graphics.DrawLine(penB, x[i] +(2 * dpiFaktorX), y[i] + (2 * dpiFaktorY),
					x[i+1] + (2 * dpiFaktorX), y[i+1] + (2 * dpiFaktorX));
			}
			penR.Dispose();
			penB.Dispose();
			penS.Dispose();
			brushR.Dispose();
			brushS.Dispose();
			fontA.Dispose();
		}

		private void btnWechselClick(object sender, System.EventArgs e)
		{
			// The button text shows which count comes next. Invalidate repaints the chart with the
			// new anzDia.
			if (btnWechsel.Text == resources.GetString("btnWechsel20.Text"))
			{
				anzDia = 20;
				btnWechsel.Text = resources.GetString("btnWechsel10.Text");
				pnlDiagramm.Invalidate();
			}
			else
			{
				anzDia = 10;
				btnWechsel.Text = resources.GetString("btnWechsel20.Text");
				pnlDiagramm.Invalidate();
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Creates every control and the dtKovula columns. The 42 day labels are only created here;
		/// KalenderAufbauen sets their position and size. The weekday headers are positioned here
		/// without DPI scaling.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();			
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Kovula));
			this.menue = new System.Windows.Forms.MainMenu();
			this.mnuNeu = new System.Windows.Forms.MenuItem();
			this.mnuDetail = new System.Windows.Forms.MenuItem();
			this.mnuSave = new System.Windows.Forms.MenuItem();
			this.mnuKalender = new System.Windows.Forms.MenuItem();
			this.mnuSST = new System.Windows.Forms.MenuItem();
			this.mnuMenu = new System.Windows.Forms.MenuItem();
			this.mnuAbout = new System.Windows.Forms.MenuItem();

			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabData = new System.Windows.Forms.TabPage();
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
			this.tabKalender = new System.Windows.Forms.TabPage();
            this.lblMonat = new System.Windows.Forms.Label();
			this.btnKalPlus = new System.Windows.Forms.Button();
			this.btnKalMinus = new System.Windows.Forms.Button();

			this.pnlKalender = new System.Windows.Forms.Panel();
			this.lblOvo = new System.Windows.Forms.Label();            
			this.lblMens = new System.Windows.Forms.Label();
			this.lblSst = new System.Windows.Forms.Label();
			this.lblZTage = new System.Windows.Forms.Label();

			this.tabDiagramm = new System.Windows.Forms.TabPage();
			this.pnlDiagramm = new System.Windows.Forms.Panel();
			this.btnWechsel = new System.Windows.Forms.Button();

			this.dtKovula = new System.Data.DataTable();

			this.tabControl.SuspendLayout();
			this.tabData.SuspendLayout();
			this.tabKalender.SuspendLayout();

			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabData);
            this.tabControl.Controls.Add(this.tabKalender);
            this.tabControl.Controls.Add(this.tabDiagramm);
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(240, 270);
			this.tabControl.TabIndex = 0;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.TabControlSelectedIndexChanged);
			// 
			// tabData
			// 
			this.tabData.Controls.Add(this.dataGrid1);
			this.tabData.Location = new System.Drawing.Point(2, 10);
			this.tabData.Size = new System.Drawing.Size(222, 265);
			this.tabData.TabIndex = 0;
            this.tabData.Text = resources.GetString("tabData.Text");
			// 
			// dataGrid1
			// 
            this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid1.Location = new System.Drawing.Point(3, 3);
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.Size = new System.Drawing.Size(235, 240);
			this.dataGrid1.TabIndex = 0;
			this.dataGrid1.Click += new System.EventHandler(this.dataGrid1Click);
			// 
			// dtKovula
			// 
			this.dtKovula.Columns.Add("Start", typeof(string));
			this.dtKovula.Columns.Add("Plan ES", typeof(string));
			this.dtKovula.Columns.Add("Ist ES", typeof(string));
			this.dtKovula.Columns.Add("Ort", typeof(string));
			this.dtKovula.Columns.Add("Anz", typeof(string));
			this.dtKovula.Columns.Add("Ausp", typeof(string));
			this.dtKovula.Columns.Add("VBl", typeof(string));
			this.dtKovula.Columns.Add("Bem", typeof(string));
			// 
			// tabKalender
			// 
            this.tabKalender.Controls.Add(this.lblMonat);
			this.tabKalender.Controls.Add(this.btnKalPlus);
			this.tabKalender.Controls.Add(this.btnKalMinus);
			this.tabKalender.Controls.Add(this.pnlKalender);
			this.tabKalender.Location = new System.Drawing.Point(2, 10);
			this.tabKalender.Size = new System.Drawing.Size(222, 265);
			this.tabKalender.TabIndex = 1;
			this.tabKalender.Text = resources.GetString("tabKalender.Text");
			// 
			// lblMonat
			// 
			this.lblMonat.Font = new System.Drawing.Font("Tahoma", 12, System.Drawing.FontStyle.Bold);
			this.lblMonat.Location = new System.Drawing.Point(35, 5);
			this.lblMonat.Name = "lblMonat";
			this.lblMonat.Size = new System.Drawing.Size(165, 20);
			this.lblMonat.TabIndex = 2;
			this.lblMonat.Text = resources.GetString("lblMonat.Text");
			this.lblMonat.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// btnKalPlus
			// 
			this.btnKalPlus.Location = new System.Drawing.Point(200, 5);
			this.btnKalPlus.Name = "btnKalPlus";
			this.btnKalPlus.Size = new System.Drawing.Size(27, 17);
			this.btnKalPlus.TabIndex = 1;
			this.btnKalPlus.Text = ">>";
			this.btnKalPlus.Click += new System.EventHandler(this.BtnKalPlusClick);
			// 
			// btnKalMinus
			// 
			this.btnKalMinus.Location = new System.Drawing.Point(5, 5);
			this.btnKalMinus.Name = "btnKalMinus";
			this.btnKalMinus.Size = new System.Drawing.Size(27, 17);
			this.btnKalMinus.TabIndex = 0;
			this.btnKalMinus.Text = "<<";
			this.btnKalMinus.Click += new System.EventHandler(this.BtnKalMinusClick);
			// 
			// pnlKalender
			// 
			this.pnlKalender.Location = new System.Drawing.Point(5, 25);
			this.pnlKalender.Name = "pnKalender";
			this.pnlKalender.Size = new System.Drawing.Size(225, 215);
			this.pnlKalender.TabIndex = 3;
			this.pnlKalender.BackColor = System.Drawing.Color.SteelBlue;

			this.lbX = new System.Windows.Forms.Label[42];
			for (int i = 0; i < 42; i ++)
			{
				this.lbX [i] = new System.Windows.Forms.Label();
			}

			this.lbW = new System.Windows.Forms.Label[7];
			for (int i = 0; i < 7; i ++)
			{
				this.lbW [i] = new System.Windows.Forms.Label();
			}

			for (int i = 0; i < 7; i ++)
			{
				lbW[i].Location = new Point(5 + (i * 31), 5);
				lbW[i].Size = new Size(30,15);
				lbW[i].TextAlign = ContentAlignment.TopCenter;
				lbW[i].BackColor = Color.Cornsilk;
			}
			// Samstag und Sonntag hervorheben
			lbW[5].BackColor = Color.LightCyan;
			lbW[6].BackColor = Color.LightCyan;

			for (int i = 0; i < 42; i ++)
			{
				pnlKalender.Controls.Add(lbX [i]);
			}
			for (int i = 0; i < 7; i ++)
			{
				pnlKalender.Controls.Add(lbW [i]);
			}

			// Ovulationstage
			this.lblOvo.Location = new System.Drawing.Point(15, 197);
			this.lblOvo.Name = "lblOvo";
			this.lblOvo.Size = new System.Drawing.Size(35, 14);
			this.lblOvo.Text = resources.GetString("lblOvo.Text");
			this.lblOvo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lblOvo.BackColor = System.Drawing.Color.Aquamarine;
			this.pnlKalender.Controls.Add(this.lblOvo);
			// Mensestage
			this.lblMens.Location = new System.Drawing.Point(60, 197);
			this.lblMens.Name = "lblMens";
			this.lblMens.Size = new System.Drawing.Size(35, 14);
			this.lblMens.Text = resources.GetString("lblMens.Text");
			this.lblMens.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lblMens.BackColor = System.Drawing.Color.Coral;
			this.pnlKalender.Controls.Add(this.lblMens);
			// SST
			this.lblSst.Location = new System.Drawing.Point(105, 197);
			this.lblSst.Name = "lblSst";
			this.lblSst.Size = new System.Drawing.Size(35, 14);
			this.lblSst.Text = resources.GetString("lblSst.Text");
			this.lblSst.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lblSst.BackColor = System.Drawing.Color.CornflowerBlue;
			this.lblSst.Enabled = false;
			this.pnlKalender.Controls.Add(this.lblSst);
			// Tage Zyklus
			this.lblZTage.Location = new System.Drawing.Point(150, 197);
			this.lblZTage.Name = "lblZTage";
			this.lblZTage.Size = new System.Drawing.Size(70, 16);
			this.lblZTage.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.pnlKalender.Controls.Add(this.lblZTage);
            
			// 
			// tabDiagramm
			// 
			this.tabDiagramm.Controls.Add(this.pnlDiagramm);
			this.tabDiagramm.Controls.Add(this.btnWechsel);
			this.tabDiagramm.Location = new System.Drawing.Point(2, 10);
			this.tabDiagramm.Size = new System.Drawing.Size(222, 265);
			this.tabDiagramm.TabIndex = 2;
			this.tabDiagramm.Text = resources.GetString("tabDiagramm.Text");
			// 
			// pnlDiagramm
			// 
			this.pnlDiagramm.Location = new System.Drawing.Point(2, 25);
			this.pnlDiagramm.Name = "pnlDiagramm";
			this.pnlDiagramm.Size = new System.Drawing.Size(232, 215);
			this.pnlDiagramm.TabIndex = 3;
			this.pnlDiagramm.BackColor = System.Drawing.Color.Linen;
			this.pnlDiagramm.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlDiagramm_Paint);
			//
			// btnWechsel
			//
			this.btnWechsel.Location = new System.Drawing.Point(5, 5);
			this.btnWechsel.Name = "btnWechsel";
			this.btnWechsel.Size = new System.Drawing.Size(125, 20);
			this.btnWechsel.Text = resources.GetString("btnWechsel20.Text");
			this.btnWechsel.Click += new System.EventHandler(this.btnWechselClick);
			// 
			// menue
			// 
			this.menue.MenuItems.Add(this.mnuMenu);
			this.mnuMenu.Text = resources.GetString("mnuMenu.Text");
			this.menue.MenuItems.Add(this.mnuNeu);
			this.mnuNeu.Text = resources.GetString("mnuNeu.Text");
			this.mnuNeu.Click += new System.EventHandler(this.mnuNeu_Click);
			// 
			// mnuMenu
			//
			this.mnuMenu.MenuItems.Add(this.mnuDetail);
			this.mnuDetail.Text = resources.GetString("mnuDetail.Text");
			this.mnuDetail.Click += new System.EventHandler(this.mnuDetail_Click);
			this.mnuMenu.MenuItems.Add(this.mnuKalender);
			this.mnuKalender.Enabled = false;
			this.mnuKalender.Text = resources.GetString("mnuKalender.Text");
			this.mnuKalender.MenuItems.Add(this.mnuSST);
			this.mnuSST.Text = resources.GetString("mnuSST.Text");
			this.mnuSST.Checked = false;
			this.mnuSST.Click += new System.EventHandler(this.mnuSST_Click);
			this.mnuMenu.MenuItems.Add(this.mnuSave);
			this.mnuSave.Text = resources.GetString("mnuSave.Text");
			this.mnuSave.Click += new System.EventHandler(this.mnuSave_Click);
			this.mnuMenu.MenuItems.Add(this.mnuAbout);
			this.mnuAbout.Text = resources.GetString("mnuAbout.Text");
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);

			// 
			// Kovula
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 270);
			this.Font = new System.Drawing.Font("Tahoma", 10, System.Drawing.FontStyle.Regular);
			this.Controls.Add(this.tabControl);
			this.Menu = menue;
			this.Name = "Kovula_V01";
			this.Text = "Kovula";
			this.Load += new System.EventHandler(this.KovulaLoad);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.KovulaClosing);

			this.tabControl.ResumeLayout(false);
			this.tabData.ResumeLayout(false);
			this.tabKalender.ResumeLayout(false);

			this.ResumeLayout(false);
		}
		#endregion
	}
}
