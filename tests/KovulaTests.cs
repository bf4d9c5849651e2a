/*
 * Drives the Kovula main form, the DatenPflege edit dialog and the InfoScreen through their
 * private fields and event handlers, with no user input. Each Kovula test writes cycle lines to
 * the data file beside the executable with Formular.Starten. It then calls handlers by name and
 * checks the data table, the calendar colours or the saved file. A modal dialog blocks the test in
 * its own message loop, so its answer must be registered with ImDialog or Frage before the call
 * that opens it. Tests run one after another because they share the data file, the working
 * directory and the BROWSER variable.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Kovula.Tests
{
	/// <summary>
	/// Zugriff auf die Formulare, wie ihn die Ereignisverdrahtung in InitializeComponent hat.
	/// </summary>
	internal static class Formular
	{
		/// <summary>
		/// Handlers and designer fields are private instance members, so every lookup uses these
		/// flags; a misspelt name makes GetField or GetMethod return null and the following call
		/// throws.
		/// </summary>
		private const BindingFlags Privat = BindingFlags.Instance | BindingFlags.NonPublic;

		// Kovula.dat liegt neben Kovula.exe, wie DatenLaden den Pfad aus der CodeBase bildet.
		public static string DatDatei()
		{
			Uri pfad = new Uri(typeof(Kovula).Assembly.GetName().CodeBase);
			return Path.Combine(Path.GetDirectoryName(pfad.LocalPath), "Kovula.dat");
		}

		public static string Zeile(DateTime start, int plan, int ist, int anz, string bem)
		{
			// Builds one data-file line: start with time, planned ES as short date, actual ES with
			// time, then l, Anz, m, 1 and the remark. Both ES dates are offsets from start, e.g.
			// start 5 January with plan 14 gives 19 January. DateTime.ToString follows the current
			// culture, so a line the form saves compares equal to this one only under the same
			// culture.
			return start + "|" + start.AddDays(plan).ToString("d") + "|" + start.AddDays(ist) + "|l|" + anz + "|m|1|" + bem;
		}

		public static Kovula Starten(params string[] zeilen)
		{
			// The file is overwritten before the form is constructed, because the form reads it
			// while it is built and shown.
			File.WriteAllLines(DatDatei(), zeilen);
			Kovula kovula = new Kovula();
			kovula.Show();
			// DoEvents runs the queued messages from Show, so Load has filled the fields before
			// the test reads them.
			Application.DoEvents();
			return kovula;
		}

		public static T Feld<T>(object form, string name)
		{
			return (T)form.GetType().GetField(name, Privat).GetValue(form);
		}

		public static void Setzen(object form, string name, object wert)
		{
			form.GetType().GetField(name, Privat).SetValue(form, wert);
		}

		public static void Aufruf(object form, string handler)
		{
			// Handlers get the form as sender and empty event args, the way the wired events
			// deliver them.
			form.GetType().GetMethod(handler, Privat).Invoke(form, new object[] { form, EventArgs.Empty });
		}

		// Beantwortet den nächsten modalen Dialog vom Typ T aus dessen eigener Nachrichtenschleife.
		public static void ImDialog<T>(Action<T> antwort) where T : Form
		{
			Beantworten(offen => offen is T, offen => antwort((T)offen));
		}

		// Klickt in der nächsten Frage (Monos MessageBox-Formular) den Knopf mit dieser Antwort.
		public static Timer Frage(DialogResult antwort)
		{
			// The message box is matched by its type name, and the button by its text, so
			// DialogResult.OK clicks "OK" and Yes clicks "Yes". The returned timer keeps polling
			// until a box appears, and disposing it stops an answer that was never used.
			return Beantworten(offen => offen.GetType().FullName.EndsWith("MessageBox+MessageBoxForm"), frage =>
			{
				foreach (Control knopf in frage.Controls)
				{
					if (knopf is Button && knopf.Text == antwort.ToString()) ((Button)knopf).PerformClick();
				}
			});
		}

		private static Timer Beantworten(Predicate<Form> passt, Action<Form> antwort)
		{
			// A Windows Forms timer ticks on the UI thread, also inside a modal dialog's own
			// message loop. That is how the answer reaches a dialog while the test is blocked in
			// the call that opened it.
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form dialog in Application.OpenForms)
				{
					if (passt(dialog) && dialog.Visible)
					{
						// The timer is stopped before answering, so each timer answers only one
						// dialog. An answer that opens a further modal box is then not re-entered
						// by this same timer.
						timer.Stop();
						try
						{
							antwort(dialog);
						}
						finally
						{
							// If the answer left the dialog open or threw, the dialog is closed
							// anyway, so the modal call returns and the test goes on instead of
							// hanging.
							if (dialog.Visible) dialog.Close();
						}
						// Only the first matching visible form is answered, and OpenForms is not
						// enumerated further after that dialog may have closed.
						return;
					}
				}
			};
			timer.Start();
			return timer;
		}
	}

	public class KovulaTests
	{
		/// <summary>
		/// Both values are fixed when the class loads; Erster is the first day of the current
		/// month, the month the calendar shows on start.
		/// </summary>
		private static readonly DateTime Heute = DateTime.Today;
		private static readonly DateTime Erster = new DateTime(Heute.Year, Heute.Month, 1);

		private static Kovula VierZyklen()
		{
			// Anz values 28, 29, 29 and 29 give the average 115 / 4 = 28.75; the remarks a to d
			// identify the rows.
			return Formular.Starten(
				Formular.Zeile(new DateTime(2026, 1, 5), 14, 14, 28, "a"),
				Formular.Zeile(new DateTime(2026, 2, 2), 14, 15, 29, "b"),
				Formular.Zeile(new DateTime(2026, 3, 3), 14, 13, 29, "c"),
				Formular.Zeile(new DateTime(2026, 4, 1), 14, 14, 29, "d"));
		}

		// Letzter Start am Ersten des gezeigten Monats, Plan ES +10, Ist ES +11, Durchschnitt 20.
		private static Kovula Kalendermonat()
		{
			// Starts 20 days apart with Anz 20 make the average exactly 20, so the next start is
			// predicted at Erster + 20.
			return Formular.Starten(
				Formular.Zeile(Erster.AddDays(-60), 10, 11, 20, ""),
				Formular.Zeile(Erster.AddDays(-40), 10, 11, 20, ""),
				Formular.Zeile(Erster.AddDays(-20), 10, 11, 20, ""),
				Formular.Zeile(Erster, 10, 11, 20, ""));
		}

		private static DataTable Tabelle(Kovula kovula)
		{
			return Formular.Feld<DataTable>(kovula, "dtKovula");
		}

		// Ein Klick in die Zeile des Grids.
		private static void Waehlen(Kovula kovula, int zeile)
		{
			Formular.Feld<DataGrid>(kovula, "dataGrid1").CurrentCell = new DataGridCell(zeile, 0);
			Formular.Aufruf(kovula, "dataGrid1Click");
		}

		private static Color Farbe(Kovula kovula, DateTime tag)
		{
			Label[] zellen = Formular.Feld<Label[]>(kovula, "lbX");
			// lbX holds one label per calendar day counted from KalStart, so a day's index is its
			// distance in days from KalStart; a day outside the shown grid throws.
			return zellen[(tag - Formular.Feld<DateTime>(kovula, "KalStart")).Days].BackColor;
		}

		[Fact]
		public void StartLiestZyklenUndDurchschnitt()
		{
			using (Kovula kovula = VierZyklen())
			{
				Assert.Equal(4, Tabelle(kovula).Rows.Count);
				Assert.Equal("c", Tabelle(kovula).Rows[2]["Bem"]);
				Assert.Equal(28.75, Formular.Feld<double>(kovula, "durchschnitt"));
			}
		}

		[Fact]
		public void DurchschnittUnterDreiZyklenIst28()
		{
			using (Kovula kovula = Formular.Starten(
				Formular.Zeile(new DateTime(2026, 1, 5), 14, 14, 20, ""),
				Formular.Zeile(new DateTime(2026, 1, 25), 14, 14, 22, "")))
			{
				// With only two cycles the average is not taken from Anz 20 and 22 but is 28.
				Assert.Equal(28.0, Formular.Feld<double>(kovula, "durchschnitt"));
			}
		}

		[Fact]
		public void NeuHaengtBerechnetenZyklusAn()
		{
			using (Kovula kovula = VierZyklen())
			{
				DateTime neuerStart = new DateTime(2026, 4, 29);
				// The answer is registered before mnuNeu_Click, which blocks in the modal
				// DatenPflege until the timer sets the start, runs the day count and accepts.
				Formular.ImDialog<DatenPflege>(dialog =>
				{
					Formular.Feld<DateTimePicker>(dialog, "dtpStart").Value = neuerStart;
					Formular.Aufruf(dialog, "BtnRunClick");
					Formular.Aufruf(dialog, "MnuUpdate_Click");
				});
				Formular.Aufruf(kovula, "mnuNeu_Click");

				DataRow neu = Tabelle(kovula).Rows[4];
				Assert.Equal(neuerStart, Convert.ToDateTime(neu["Start"]));
				// 1 April to 29 April counts 28 days, so the previous start is used rather than
				// the average.
				Assert.Equal("28", neu["Anz"]);
				// Durchschnitt 28,75 wird zu 29 gerundet: 29. April + 29 - 14 Tage.
				Assert.Equal(new DateTime(2026, 5, 14).ToString("d"), neu["Plan ES"]);
				// After the addition, the first entries of mensTage and ovoTage are the new start
				// and its planned ES.
				Assert.Equal(neuerStart, Formular.Feld<DateTime[]>(kovula, "mensTage")[0]);
				Assert.Equal(new DateTime(2026, 5, 14), Formular.Feld<DateTime[]>(kovula, "ovoTage")[0]);
			}

			// Alle Zeilen im Grid gelöscht: ohne vorherigen Start zählt der neue Zyklus 28 Tage.
			using (Kovula kovula = Formular.Starten(Formular.Zeile(new DateTime(2026, 4, 1), 14, 14, 29, "")))
			{
				// The only row is removed before the dialog opens, so there is no previous start
				// and the count falls back to 28.
				Tabelle(kovula).Rows[0].Delete();
				Formular.ImDialog<DatenPflege>(dialog =>
				{
					Formular.Aufruf(dialog, "BtnRunClick");
					Formular.Aufruf(dialog, "MnuUpdate_Click");
				});
				Formular.Aufruf(kovula, "mnuNeu_Click");

				Assert.Equal(1, Tabelle(kovula).Rows.Count);
				Assert.Equal("28", Tabelle(kovula).Rows[0]["Anz"]);
			}
		}

		[Fact]
		public void DetailAendertGewaehlteZeile()
		{
			using (Kovula kovula = VierZyklen())
			{
				// Row 3 is the last cycle, which started on 1 April.
				Waehlen(kovula, 3);
				Formular.ImDialog<DatenPflege>(dialog =>
				{
					Formular.Feld<TextBox>(dialog, "txbBem").Text = "geändert";
					Formular.Aufruf(dialog, "MnuUpdate_Click");
				});
				Formular.Aufruf(kovula, "mnuDetail_Click");

				Assert.Equal("geändert", Tabelle(kovula).Rows[3]["Bem"]);
				// Editing only the remark leaves the start of the row unchanged.
				Assert.Equal(new DateTime(2026, 4, 1), Convert.ToDateTime(Tabelle(kovula).Rows[3]["Start"]));
			}

			// Der einzige Zyklus hat keinen vorherigen Start; ein Fehlerfenster wird mit OK beantwortet.
			using (Kovula kovula = Formular.Starten(Formular.Zeile(new DateTime(2026, 4, 1), 14, 14, 29, "")))
			using (Formular.Frage(DialogResult.OK))
			{
				Formular.ImDialog<DatenPflege>(dialog =>
				{
					Formular.Aufruf(dialog, "BtnRunClick");
					Formular.Aufruf(dialog, "MnuUpdate_Click");
				});
				Formular.Aufruf(kovula, "mnuDetail_Click");

				Assert.Equal("28", Tabelle(kovula).Rows[0]["Anz"]);
			}
		}

		[Fact]
		public void KlickMachtZeileZurDetailzeile()
		{
			using (Kovula kovula = VierZyklen())
			{
				Waehlen(kovula, 1);

				Assert.Equal(1, Formular.Feld<int>(kovula, "rowNr"));
				// alDetail holds the selected row's eight fields in file order, so index 7 is
				// remark b of row 1.
				Assert.Equal("b", Formular.Feld<ArrayList>(kovula, "alDetail")[7]);
			}
		}

		[Fact]
		public void SpeichernSchreibtZeilenDieWiederGeladenWerden()
		{
			string[] gespeichert;
			using (Kovula kovula = VierZyklen())
			{
				Tabelle(kovula).Rows[0]["Bem"] = "neu";
				Formular.Aufruf(kovula, "mnuSave_Click");
				gespeichert = File.ReadAllLines(Formular.DatDatei());
			}
			Assert.Equal(4, gespeichert.Length);
			// The saved line has exactly the shape Zeile builds, so saving writes the fields back
			// in the same order and date formats in which they were read.
			Assert.Equal(Formular.Zeile(new DateTime(2026, 1, 5), 14, 14, 28, "neu"), gespeichert[0]);

			// Loading the saved lines again completes the round trip: the changed remark and the
			// Anz 29 of the last row are kept.
			using (Kovula kovula = Formular.Starten(gespeichert))
			{
				Assert.Equal(4, Tabelle(kovula).Rows.Count);
				Assert.Equal("neu", Tabelle(kovula).Rows[0]["Bem"]);
				Assert.Equal("29", Tabelle(kovula).Rows[3]["Anz"]);
			}
		}

		[Fact]
		public void KalenderFaerbtTageUndWechseltMonat()
		{
			using (Kovula kovula = Kalendermonat())
			{
				// Coral marks a start and Aquamarine an ES day. The actual ES at +11 is coloured
				// and the planned ES at +10 is not. With average 20 the predicted start at +20 is
				// Coral, and +30 is Aquamarine.
				Assert.Equal(Color.Coral, Farbe(kovula, Erster));
				Assert.Equal(Color.Aquamarine, Farbe(kovula, Erster.AddDays(11)));
				Assert.NotEqual(Color.Aquamarine, Farbe(kovula, Erster.AddDays(10)));
				Assert.Equal(Color.Coral, Farbe(kovula, Erster.AddDays(20)));
				Assert.Equal(Color.Aquamarine, Farbe(kovula, Erster.AddDays(30)));

				// Setting ersterTag to December checks the year change. The next month, January
				// 2027, begins on a Friday, and its grid starts on the Monday before, 28 December
				// 2026.
				Formular.Setzen(kovula, "ersterTag", new DateTime(2026, 12, 1));
				Formular.Aufruf(kovula, "BtnKalPlusClick");
				Assert.Equal(new DateTime(2027, 1, 1), Formular.Feld<DateTime>(kovula, "ersterTag"));
				Assert.Equal(new DateTime(2026, 12, 28), Formular.Feld<DateTime>(kovula, "KalStart"));
				// The month label uses the culture's year-month pattern, so it is compared with
				// the same format instead of a fixed text.
				Assert.Equal(string.Format("{0:Y}", new DateTime(2027, 1, 1)), Formular.Feld<Label>(kovula, "lblMonat").Text);
				Formular.Aufruf(kovula, "BtnKalMinusClick");
				Assert.Equal(new DateTime(2026, 12, 1), Formular.Feld<DateTime>(kovula, "ersterTag"));
			}
		}

		[Fact]
		public void SstFaerbtTesttageUndNimmtSieWieder()
		{
			using (Kovula kovula = Kalendermonat())
			{
				// The test day lies 18 days after the actual ES at +11 and is still inside the
				// shown month.
				DateTime testtag = Erster.AddDays(11 + 18);
				Assert.NotEqual(Color.CornflowerBlue, Farbe(kovula, testtag));
				// The menu item toggles: the first call colours the test days CornflowerBlue and
				// the second removes the colour.
				Formular.Aufruf(kovula, "mnuSST_Click");
				Assert.Equal(Color.CornflowerBlue, Farbe(kovula, testtag));
				Formular.Aufruf(kovula, "mnuSST_Click");
				Assert.NotEqual(Color.CornflowerBlue, Farbe(kovula, testtag));
			}
		}

		[Fact]
		public void DiagrammWechseltZwischen10Und20Zyklen()
		{
			using (Kovula kovula = VierZyklen())
			{
				Button knopf = Formular.Feld<Button>(kovula, "btnWechsel");
				string text10 = knopf.Text;
				Formular.Aufruf(kovula, "btnWechselClick");
				Assert.Equal(20, Formular.Feld<int>(kovula, "anzDia"));
				Assert.NotEqual(text10, knopf.Text);
				Formular.Aufruf(kovula, "btnWechselClick");
				Assert.Equal(10, Formular.Feld<int>(kovula, "anzDia"));
				Assert.Equal(text10, knopf.Text);
			}
		}

		[Fact]
		public void ReiterSchaltenMenues()
		{
			using (Kovula kovula = VierZyklen())
			{
				TabControl reiter = Formular.Feld<TabControl>(kovula, "tabControl");
				MenuItem neu = Formular.Feld<MenuItem>(kovula, "mnuNeu");
				MenuItem detail = Formular.Feld<MenuItem>(kovula, "mnuDetail");
				MenuItem speichern = Formular.Feld<MenuItem>(kovula, "mnuSave");
				MenuItem kalender = Formular.Feld<MenuItem>(kovula, "mnuKalender");

				// Changing SelectedIndex raises the tab change handler. Tab 0 enables New, Detail
				// and Save, tab 1 only Kalender, and tab 2 none of them.
				reiter.SelectedIndex = 1;
				Assert.False(neu.Enabled || detail.Enabled || speichern.Enabled);
				Assert.True(kalender.Enabled);
				reiter.SelectedIndex = 2;
				Assert.False(neu.Enabled || detail.Enabled || speichern.Enabled || kalender.Enabled);
				reiter.SelectedIndex = 0;
				Assert.True(neu.Enabled && detail.Enabled && speichern.Enabled);
				Assert.False(kalender.Enabled);
			}
		}

		[Fact]
		public void InfoZeigtVersion()
		{
			using (Kovula kovula = VierZyklen())
			{
				string info = null;
				// The label is read inside the answer while the InfoScreen is open, before the
				// timer closes it.
				Formular.ImDialog<InfoScreen>(dialog => info = Formular.Feld<Label>(dialog, "lblInfo").Text);
				Formular.Aufruf(kovula, "mnuAbout_Click");

				Assert.Contains("Version: " + typeof(Kovula).Assembly.GetName().Version, info);
			}
		}

		[Fact]
		public void HilfeGibtSeiteAnXdgOpen()
		{
			// xdg-open ruft ohne Desktop-Betrachter $BROWSER auf; dieser kopiert die Seite.
			string kopie = Path.Combine(Path.GetTempPath(), "kovula-hilfe.htm");
			string kopieOhnePfad = Path.Combine(Path.GetTempPath(), "kovula-hilfe-ohne-pfad.htm");
			// Copies left from an earlier run are deleted so that they cannot make the test pass.
			File.Delete(kopie);
			File.Delete(kopieOhnePfad);
			Environment.SetEnvironmentVariable("BROWSER", "cp %s " + kopie);
			// Ein Fehlerfenster wird mit OK beantwortet, damit der Test scheitert statt hängt.
			using (Kovula kovula = VierZyklen())
			using (Formular.Frage(DialogResult.OK))
			{
				Formular.ImDialog<InfoScreen>(dialog => Formular.Aufruf(dialog, "BtnHelpClick"));
				Formular.Aufruf(kovula, "mnuAbout_Click");
			}

			// Ohne Pfad sucht Hilfe die Seite im Arbeitsverzeichnis.
			string verzeichnis = Path.GetDirectoryName(Formular.DatDatei());
			// This InfoScreen is built without Kovula, and the working directory is the
			// executable's directory, where Kovula.htm lies.
			Environment.CurrentDirectory = verzeichnis;
			Environment.SetEnvironmentVariable("BROWSER", "cp %s " + kopieOhnePfad);
			using (InfoScreen ohnePfad = new InfoScreen())
			using (Formular.Frage(DialogResult.OK))
			{
				ohnePfad.Show();
				Formular.Aufruf(ohnePfad, "BtnHelpClick");
			}

			string seite = File.ReadAllText(Path.Combine(verzeichnis, "Kovula.htm"));
			foreach (string datei in new string[] { kopie, kopieOhnePfad })
			{
				// The copy is made by a separate process, so each file is polled up to 50 times at
				// 100 ms, 5 seconds in all, until it exists with the full page content.
				for (int i = 0; i < 50 && !(File.Exists(datei) && File.ReadAllText(datei) == seite); i++)
				{
					System.Threading.Thread.Sleep(100);
				}
				Assert.Equal(seite, File.ReadAllText(datei));
			}
		}

		[Fact]
		public void ErsterStartLegtErstenZyklusAn()
		{
			// Without a data file the form raises a question while it loads, then DatenPflege.
			// Both answers are registered before the form is built, and the default entry gives
			// Anz 28.
			File.Delete(Formular.DatDatei());
			Formular.Frage(DialogResult.Yes);
			Formular.ImDialog<DatenPflege>(dialog =>
			{
				Formular.Aufruf(dialog, "BtnRunClick");
				Formular.Aufruf(dialog, "MnuUpdate_Click");
			});
			using (Kovula kovula = new Kovula())
			{
				kovula.Show();
				Application.DoEvents();

				Assert.Equal(1, Tabelle(kovula).Rows.Count);
				Assert.Equal("28", Tabelle(kovula).Rows[0]["Anz"]);
			}
		}

		[Fact]
		public void SchliessenMitJaSpeichert()
		{
			Kovula kovula = VierZyklen();
			Tabelle(kovula).Rows[1]["Bem"] = "zu";
			Formular.Frage(DialogResult.Yes);
			kovula.Close();

			Assert.Equal(Formular.Zeile(new DateTime(2026, 2, 2), 14, 15, 29, "zu"), File.ReadAllLines(Formular.DatDatei())[1]);
		}

		[Fact]
		public void AbbrechenFragtUndBehaeltAlteBemerkung()
		{
			using (Kovula kovula = VierZyklen())
			{
				DialogResult nachNein = DialogResult.Abort, nachJa = DialogResult.Abort;
				Waehlen(kovula, 2);
				Formular.ImDialog<DatenPflege>(dialog =>
				{
					Formular.Feld<TextBox>(dialog, "txbBem").Text = "verworfen";
					// Each question timer starts inside the dialog, just before the cancel call
					// shows the box. After No the dialog stays open with DialogResult None; after
					// Yes it ends with No, and the table keeps remark c.
					Formular.Frage(DialogResult.No);
					Formular.Aufruf(dialog, "MnuCancel_Click");
					nachNein = dialog.DialogResult;
					Formular.Frage(DialogResult.Yes);
					Formular.Aufruf(dialog, "MnuCancel_Click");
					nachJa = dialog.DialogResult;
				});
				Formular.Aufruf(kovula, "mnuDetail_Click");

				Assert.Equal(DialogResult.None, nachNein);
				Assert.Equal(DialogResult.No, nachJa);
				Assert.Equal("c", Tabelle(kovula).Rows[2]["Bem"]);
			}
		}
	}

	public class DatenPflegeTests
	{
		/// <summary>
		/// Year 1, month 1, day 1 is DateTime.MinValue and is passed as the previous start to mean
		/// none; the theory row 1, 1, 1 yields 28.
		/// </summary>
		private static readonly DateTime KeinStart = new DateTime(1, 1, 1);

		private static string Tage(DatenPflege dialog, DateTime neuerStart)
		{
			dialog.Show();
			Formular.Feld<DateTimePicker>(dialog, "dtpStart").Value = neuerStart;
			Formular.Aufruf(dialog, "BtnRunClick");
			return Formular.Feld<Label>(dialog, "lblAnzIstWert").Text;
		}

		private static ArrayList Zyklus(DateTime start)
		{
			// Eight fields in file order: start, planned ES, actual ES, r, Anz 27, s, 3 and the
			// remark.
			return new ArrayList { start.ToString(), "15.03.2026", start.AddDays(14).ToString(), "r", "27", "s", "3", "Notiz" };
		}

		[Theory]
		[InlineData(2026, 3, 3, 2026, 3, 29, "26")]		// gleicher Monat
		[InlineData(2026, 1, 30, 2026, 2, 27, "28")]	// nächster Monat
		[InlineData(2026, 12, 20, 2027, 1, 15, "26")]	// Dezember bis Januar
		[InlineData(2024, 1, 30, 2024, 3, 2, "32")]		// zwei Monate, Schaltjahr
		[InlineData(1, 1, 1, 2026, 3, 3, "28")]			// kein vorheriger Start
		public void BerechnungZaehltTage(int lJ, int lM, int lT, int nJ, int nM, int nT, string tage)
		{
			// Examples: 30 January to 2 March 2024 counts 1 + 29 + 2 = 32 days because February
			// 2024 has 29 days; 20 December to 15 January counts 11 + 15 = 26.
			using (DatenPflege dialog = new DatenPflege(28, new DateTime(lJ, lM, lT)))
			{
				Assert.Equal(tage, Tage(dialog, new DateTime(nJ, nM, nT)));
			}
		}

		[Fact]
		public void LetzterZyklusNimmtVorherigenStartVomAufrufer()
		{
			// The cycle's own start is 3 March, yet the result 30 is counted from the passed 1
			// February: 28 February days + 2.
			using (DatenPflege dialog = new DatenPflege(28, Zyklus(new DateTime(2026, 3, 3)), 99, new DateTime(2026, 2, 1)))
			{
				Assert.Equal("30", Tage(dialog, new DateTime(2026, 3, 3)));
			}
		}

		[Fact]
		public void FruehererZyklusSperrtStartUndTage()
		{
			// With 0 as the third argument, the start and the day count are locked.
			using (DatenPflege dialog = new DatenPflege(28, Zyklus(new DateTime(2026, 3, 3)), 0, new DateTime(2026, 2, 1)))
			{
				dialog.Show();
				Assert.False(Formular.Feld<Button>(dialog, "btnRun").Visible);
				Assert.False(Formular.Feld<DateTimePicker>(dialog, "dtpStart").Enabled);
				Assert.False(Formular.Feld<TextBox>(dialog, "txbTage").Enabled);
			}
		}

		[Fact]
		public void UebernehmenGibtFelderInLesereihenfolge()
		{
			DateTime start = new DateTime(2026, 3, 3);
			using (DatenPflege dialog = new DatenPflege(28, Zyklus(start), 0, start))
			{
				dialog.Show();
				Formular.Aufruf(dialog, "MnuUpdate_Click");
				ArrayList daten = dialog.GetDaten();

				Assert.Equal(start.ToString(), daten[0]);
				Assert.Equal("15.03.2026", daten[1]);
				Assert.Equal(start.AddDays(14).ToString(), daten[2]);
				Assert.Equal("r", daten[3]);
				Assert.Equal("27", daten[4]);
				Assert.Equal("s", daten[5]);
				// Element 6 is compared through ToString because it need not come back as a
				// string.
				Assert.Equal("3", daten[6].ToString());
				Assert.Equal("Notiz", daten[7]);
			}
		}

		[Fact]
		public void BemerkungOhneZeilenumbruchUndMitTastatur()
		{
			using (DatenPflege dialog = new DatenPflege(28, KeinStart))
			{
				dialog.Show();
				TextBox bem = Formular.Feld<TextBox>(dialog, "txbBem");
				InputPanel sip = Formular.Feld<InputPanel>(dialog, "sip");
				int faktorY = Formular.Feld<int>(dialog, "dpiFaktorY");

				// Assigning text that contains a line break shows that the remark box strips it.
				bem.Text = "eins\r\nzwei";
				Assert.Equal("einszwei", bem.Text);

				// Gaining focus enables the input panel and moves the box from 205 to 105 scaled
				// by dpiFaktorY; losing focus turns the panel off and moves the box back.
				Formular.Aufruf(dialog, "TxbBem_GotFocus");
				Assert.True(sip.Enabled);
				Assert.Equal(105 * faktorY, bem.Location.Y);
				Formular.Aufruf(dialog, "TxbBem_LostFocus");
				Assert.False(sip.Enabled);
				Assert.Equal(205 * faktorY, bem.Location.Y);
			}
		}
	}
}
