using System;
using System.Globalization;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Microsoft.WindowsCE.Forms;


namespace Kovula
{
	/// <summary>
	/// Fenster-Dialog zur Pflege der Datenbasis. Das Fenster wird aufgerufen, wenn vom 
	/// letzten Termin bis heute mehr als 7 Tage aber weniger als ... Tage vergangen sind.
	/// </summary>
	/// <remarks>Die Datenbasis wird mit den Daten, die hier eingegeben worden sind, automatisch aktualisiert.
	/// Das Fenster ist mit und ohne Tastatur bedienbar.
	/// </remarks>
	public class DatenPflege : System.Windows.Forms.Form

	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu menueP;
		private System.Windows.Forms.MenuItem mnuUpdate;
		private System.Windows.Forms.MenuItem mnuCancel;
		private Microsoft.WindowsCE.Forms.InputPanel sip;
		private System.Windows.Forms.Button btnRun;
        private System.Windows.Forms.Label lblBem;
		private System.Windows.Forms.TextBox txbBem;
		private System.Windows.Forms.Label lblVBl;
		private System.Windows.Forms.NumericUpDown nudVBl;
		private System.Windows.Forms.Label lblAusp;
		private System.Windows.Forms.ComboBox cmbAusp;
		private System.Windows.Forms.Label lblAnzIstWert;
		private System.Windows.Forms.Label lblAnzIst;
		private System.Windows.Forms.ComboBox cmbLok;
		private System.Windows.Forms.Label lblLok;
		private System.Windows.Forms.Label lblITermin;
		private System.Windows.Forms.TextBox txbTage;
		private System.Windows.Forms.Label lblTage;
		private System.Windows.Forms.Label lblPTermin;
		private System.Windows.Forms.DateTimePicker dtpITermin;
		private System.Windows.Forms.DateTimePicker dtpStart;
		private System.Windows.Forms.Label lblTermin;
		private System.Windows.Forms.Label lblStart;
		private System.Windows.Forms.Label lblTitel;
		private System.Windows.Forms.Panel pnl1;
		private System.Windows.Forms.Panel pnl2;
		private System.Windows.Forms.Panel pnl3;

		private System.Drawing.Color pnl1Color;    // Farbe fuer Panel 1
		private System.Drawing.Color pnl2Color;	 // Farbe für die Panel2
		private System.Drawing.Color pnl3Color;	 // Farbe für Panel 3
		
		private CultureInfo ci;					// Zeitformat
		private ArrayList alDatenNeu;			// Daten typenunsicher
		private ArrayList alWork;				// typenunsicher für die Übernahme
		private int diffTage;					// Anzahl der Tage vom letztem Start zum neuen Start
		private double dsTage;					// Anzahl der Tage vom Startzeitpunkt dieses Zykluses bis zum geplanten Termin
		private DateTime LetzterStartTag;		// min: 01.01.0001; Start des letzten Zykluses
		private DateTime eiTermin;				// eigentlicher Termin
		private bool fBem;						// Automatische Tastaturänderung
		private string txtPTermin;				// Text für die Pseudoterminfeldes für Handhelds 
		private string termin;					// Termin lt. Vorgabe
		/// <summary>
		/// Only the value 99 unlocks the start date and the Berechnung button. Any other value
		/// makes the dialog edit-only.
		/// </summary>
		private	int iLeZy;						// letzter Zyklus (99)
		private	DateTime dtVZy;					// Starttermin des letzten Zykluses, wenn iLeZy = 99

		private int dpiFaktorX;
		private int dpiFaktorY;

		private System.ComponentModel.ComponentResourceManager resDP = new System.ComponentModel.ComponentResourceManager(typeof(DatenPflege));

		/// <summary>
		/// Normaler Konstruktor (von VS.NET generiert)
		/// </summary>
		public DatenPflege()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Konstruktor mit allen Angaben, um die vorhandenen Daten in den Dialog zu überführen. Hier wird:
		/// 1. Die intelligenteste Tastatur eingestellt
		/// 2. die Zeichenkette aus den Textressourcen der aktuellen Culture-Info geholt. 
		/// 3. Die Zeit in der vorhandenen Ziyklusdauer zu Zahl gerundet. 
		/// 4. Der letzte Starttermin des Zykluses übernommen
		/// <para>
		/// ds		= Dauer in Tagen
		/// alltems	= ArrayList für die Übergabe der anzupassenden Daten an den Dialog
		/// 			zu aktualisieren
		/// </para>
		/// </summary>
		/// <param name="ds">Dauer des Zykluses</param>
		/// <param name="lStartTag">Startdatum des letzten Zykluses</param>
		public DatenPflege(double ds, DateTime lStartTag)
		{
			InitializeComponent();
			dtpITermin.Focus();
			txtPTermin		= resDP.GetString("lblPTermin.Text");
			// Math.Round rounds halves to even. For example, 27.6 becomes 28, 27.5 becomes 28 and
			// 28.5 becomes 28.
			dsTage			= Math.Round(ds);
			txbTage.Text	= Convert.ToString(dsTage);
			LetzterStartTag	= lStartTag;
		}

		/// <summary>
		/// Konstruktor mit allen Angaben, um die vorhandenen Daten in den Dialog zu überführen
		/// <para>
		/// ds = Dauer in Tagen
		/// alltems = ArrayList für die Übergabe der anzupassenden Daten an den Dialog
		/// 			die aktualisiert werden
		/// </para>
		/// </summary>
		/// <param name="ds">Dauer in Tagen</param>
		/// <param name="alItem">ArrayList mit den Übergabedaten</param>
		public DatenPflege(double ds, ArrayList alItem, int letzterZyklus, DateTime dtVZS)
		{
			InitializeComponent();
			iLeZy			= letzterZyklus;
			dtVZy			= dtVZS;
			dtpITermin.Focus();
			txtPTermin		= resDP.GetString("lblPTermin.Text");
			dsTage			= Math.Round(ds);
			txbTage.Text	= Convert.ToString(dsTage);
			alWork			= alItem;

			// Positional layout of alItem: 0 start, 1 target-date text, 2 actual date, 3 location,
			// 4 day count, 5 intensity, 6 extra days, 7 note. DatenUpdate writes the same order
			// back.
			dtpStart.Value	= Convert.ToDateTime(alWork[0]);			// Startdatum
			lblPTermin.Text	= txtPTermin + " " + Convert.ToString(alWork[1]);	// Solltermin im vorhandenen Kontext
			dtpITermin.Value= Convert.ToDateTime(alWork[2]);
			cmbLok.SelectedItem	= Convert.ToString(alWork[3]);
			lblAnzIstWert.Text	= Convert.ToString(alWork[4]);
			cmbAusp.SelectedItem= Convert.ToString(alWork[5]);
			// The designer limits nudVBl to 0..10.
			nudVBl.Value		= Convert.ToInt32(alWork[6]);
			txbBem.Text			= Convert.ToString(alWork[7]);
			// Keeps the stored target text, so DatenUpdate returns it unchanged unless BtnRunClick
			// recalculates it.
			termin				= Convert.ToString(alWork[1]);

			// For every cycle but the last (99), the start date and day count are read-only and
			// recalculation is hidden.
			if (letzterZyklus != 99)
			{
				btnRun.Hide();
				dtpStart.Enabled	= false;
				txbTage.Enabled		= false;
			}
		}

		/// <summary>
		/// Die von uns benutzten Ressourcen freigeben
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatenPflege));
			this.menueP = new System.Windows.Forms.MainMenu();
			this.mnuUpdate = new System.Windows.Forms.MenuItem();
			this.mnuCancel = new System.Windows.Forms.MenuItem();
			this.sip = new Microsoft.WindowsCE.Forms.InputPanel();
			this.pnl1 = new System.Windows.Forms.Panel();
			this.pnl2 = new System.Windows.Forms.Panel();
			this.pnl3 = new System.Windows.Forms.Panel();
			this.lblTitel = new System.Windows.Forms.Label();
			this.lblStart = new System.Windows.Forms.Label();
			this.dtpStart = new System.Windows.Forms.DateTimePicker();
			this.dtpITermin = new System.Windows.Forms.DateTimePicker();
			this.lblTermin = new System.Windows.Forms.Label();
			this.lblPTermin = new System.Windows.Forms.Label();
			this.lblTage = new System.Windows.Forms.Label();
			this.txbTage = new System.Windows.Forms.TextBox();
			this.lblITermin = new System.Windows.Forms.Label();
			this.lblLok = new System.Windows.Forms.Label();
			this.cmbLok = new System.Windows.Forms.ComboBox();
			this.lblAnzIst = new System.Windows.Forms.Label();
			this.lblAnzIstWert = new System.Windows.Forms.Label();
			this.cmbAusp = new System.Windows.Forms.ComboBox();
			this.lblAusp = new System.Windows.Forms.Label();
			this.txbBem = new System.Windows.Forms.TextBox();
			this.lblVBl = new System.Windows.Forms.Label();
			this.nudVBl = new System.Windows.Forms.NumericUpDown();
			this.lblBem = new System.Windows.Forms.Label();
			this.btnRun = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// Panelfarben
			// 
			this.pnl1Color = System.Drawing.Color.LightBlue;
			this.pnl2Color = System.Drawing.Color.Beige;
			this.pnl3Color = System.Drawing.Color.PaleGreen;
			// 
			// lblTitel
			// 
			this.lblTitel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.lblTitel.Location = new System.Drawing.Point(5, 5);
			this.lblTitel.Size = new System.Drawing.Size(230, 20);
			this.lblTitel.Text = resources.GetString("lblTitel.Text");
			this.lblTitel.ForeColor = System.Drawing.Color.AntiqueWhite;
			this.lblTitel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblStart
			// 
			this.lblStart.Location = new System.Drawing.Point(10, 35);
			this.lblStart.Size = new System.Drawing.Size(40, 15);
			this.lblStart.Text = resources.GetString("lblStart.Text");
			this.lblStart.BackColor = this.pnl1Color;
			// 
			// dtpStart
			// 
			this.dtpStart.Location = new System.Drawing.Point(45, 32);
			this.dtpStart.Size = new System.Drawing.Size(65, 20);
			this.dtpStart.Value = System.DateTime.Today;
			this.dtpStart.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			// 
			// lblTage
			// 
			this.lblTage.Location = new System.Drawing.Point(120, 35);
			this.lblTage.Size = new System.Drawing.Size(75, 15);
			this.lblTage.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.lblTage.Text = resources.GetString("lblTage.Text");
			this.lblTage.BackColor = this.pnl1Color;
			// 
			// txbTage
			// 
			this.txbTage.Location = new System.Drawing.Point(198, 32);
			this.txbTage.Size = new System.Drawing.Size(27, 10);
			// 
			// lblTermin
			// 
			this.lblTermin.Location = new System.Drawing.Point(10, 84);
			this.lblTermin.Size = new System.Drawing.Size(160, 20);
			this.lblTermin.Text = resources.GetString("lblTermin.Text");
			this.lblTermin.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.lblTermin.BackColor = this.pnl2Color;
			// 
			// lblPTermin
			// 
			this.lblPTermin.Location = new System.Drawing.Point(10, 105);
			this.lblPTermin.Size = new System.Drawing.Size(100, 15);
			this.lblPTermin.Text = resources.GetString("lblPTermin.Text");
			this.lblPTermin.BackColor = this.pnl2Color;
			// 
			// lblITermin
			// 
			this.lblITermin.Location = new System.Drawing.Point(120, 105);
			this.lblITermin.Size = new System.Drawing.Size(40, 15);
			this.lblITermin.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.lblITermin.Text = resources.GetString("lblITermin.Text");
			this.lblITermin.BackColor = this.pnl2Color;
			// 
			// dtpITermin
			// 
			this.dtpITermin.Location = new System.Drawing.Point(162, 100);
			this.dtpITermin.Size = new System.Drawing.Size(70, 20);
			this.dtpITermin.Value = System.DateTime.Today;
			this.dtpITermin.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			// 
			// lblLok
			// 
			this.lblLok.Location = new System.Drawing.Point(10, 137);
			this.lblLok.Size = new System.Drawing.Size(50, 15);
			this.lblLok.Text = resources.GetString("lblLok.Text");
			this.lblLok.BackColor = this.pnl3Color;
			// 
			// cmbLok
			// 
			this.cmbLok.Items.Add("k");
			this.cmbLok.Items.Add("l");
			this.cmbLok.Items.Add("r");
			this.cmbLok.Location = new System.Drawing.Point(70, 135);
			this.cmbLok.Size = new System.Drawing.Size(30, 10);
			this.cmbLok.SelectedItem = "k";
			// 
			// cmbAusp
			// 
			this.cmbAusp.Items.Add("k");
			this.cmbAusp.Items.Add("l");
			this.cmbAusp.Items.Add("m");
			this.cmbAusp.Items.Add("s");
			this.cmbAusp.Location = new System.Drawing.Point(190, 135);
			this.cmbAusp.Size = new System.Drawing.Size(30, 10);
			this.cmbAusp.SelectedItem = "k";
			// 
			// lblAusp
			// 
			this.lblAusp.Location = new System.Drawing.Point(110, 135);
			this.lblAusp.Size = new System.Drawing.Size(75, 15);
			this.lblAusp.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.lblAusp.Text = resources.GetString("lblAusp.Text");
			this.lblAusp.BackColor = this.pnl3Color;
			// 
			// lblAnzIst
			// 
			this.lblAnzIst.Location = new System.Drawing.Point(10, 160);
			this.lblAnzIst.Size = new System.Drawing.Size(210, 15);
			this.lblAnzIst.Text = resources.GetString("lblAnzIst.Text");
			this.lblAnzIst.BackColor = this.pnl3Color;
			// 
			// lblAnzIstWert
			// 
			this.lblAnzIstWert.Location = new System.Drawing.Point(175, 160);
			this.lblAnzIstWert.Size = new System.Drawing.Size(50, 15);
			this.lblAnzIstWert.Text = "...";
			this.lblAnzIstWert.BackColor = this.pnl3Color;
			// 
			// nudVBl
			// 
			this.nudVBl.Location = new System.Drawing.Point(122, 180);
			this.nudVBl.Size = new System.Drawing.Size(50, 17);
			this.nudVBl.Value = new decimal(0);
			this.nudVBl.Minimum = new decimal(0);
			this.nudVBl.Maximum = new decimal(10);
			// 
			// lblVBl
			// 
			this.lblVBl.Location = new System.Drawing.Point(10, 182);
			this.lblVBl.Size = new System.Drawing.Size(110, 15);
			this.lblVBl.Text = resources.GetString("lblVBl.Text");
			this.lblVBl.BackColor = this.pnl3Color;
			// 
			// txbBem
			// 
			this.txbBem.Location = new System.Drawing.Point(82, 205);
			this.txbBem.Size = new System.Drawing.Size(145, 50);
			this.txbBem.Multiline = true;
			this.txbBem.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txbBem.Text = resources.GetString("txbBem.Text");
			this.txbBem.GotFocus += new System.EventHandler(this.TxbBem_GotFocus);
			this.txbBem.LostFocus += new System.EventHandler(this.TxbBem_LostFocus);
			this.txbBem.TextChanged += new System.EventHandler(this.TxbBem_TextChanged);
			this.txbBem.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxbBem_KeyPress);
			// 
			// lblBem
			// 
			this.lblBem.Location = new System.Drawing.Point(10, 210);
			this.lblBem.Size = new System.Drawing.Size(75, 15);
			this.lblBem.Text = resources.GetString("lblBem.Text");
			this.lblBem.BringToFront();
			this.lblBem.BackColor = this.pnl3Color;
			// 
			// btnRun
			// 
			this.btnRun.Location = new System.Drawing.Point(120, 55);
			this.btnRun.Size = new System.Drawing.Size(75, 20);
			this.btnRun.Text = resources.GetString("btnRun.Text");
			this.btnRun.Click += new System.EventHandler(this.BtnRunClick);
			this.btnRun.BringToFront();
			// 
			// menueP
			// 
			this.menueP.MenuItems.Add(this.mnuUpdate);
			// 
			// mnuUpdate
			// 
			this.mnuUpdate.Text = resources.GetString("mnuUpdate.Text");
			this.mnuUpdate.Click += new System.EventHandler(this.MnuUpdate_Click);
			this.menueP.MenuItems.Add(this.mnuCancel);
			// 
			// mnuCancel
			// 
			this.mnuCancel.Text = resources.GetString("mnuCancel.Text");
			this.mnuCancel.Click += new System.EventHandler(this.MnuCancel_Click);
			// 
			// pnl1
			// 
			this.pnl1.Location = new System.Drawing.Point(5, 30);
			this.pnl1.Size = new System.Drawing.Size(230, 50);
			this.pnl1.BackColor = this.pnl1Color;
			// 
			// pnl2
			// 
			this.pnl2.Location = new System.Drawing.Point(5, 82);
			this.pnl2.Size = new System.Drawing.Size(230, 42);
			this.pnl2.BackColor = this.pnl2Color;
			// 
			// pnl3
			// 
			this.pnl3.Location = new System.Drawing.Point(5, 125);
			this.pnl3.Size = new System.Drawing.Size(230, 135);
			this.pnl3.BackColor = this.pnl3Color;
			// 
			// DatenPflege
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 270);
			this.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.Controls.Add(this.btnRun);
			this.Controls.Add(this.txbBem);
			this.Controls.Add(this.lblBem);
			this.Controls.Add(this.nudVBl);
			this.Controls.Add(this.lblVBl);
			this.Controls.Add(this.cmbAusp);
			this.Controls.Add(this.lblAusp);
			this.Controls.Add(this.lblAnzIstWert);
			this.Controls.Add(this.lblAnzIst);
			this.Controls.Add(this.cmbLok);
			this.Controls.Add(this.lblLok);
			this.Controls.Add(this.lblITermin);
			this.Controls.Add(this.dtpITermin);
			this.Controls.Add(this.lblPTermin);
			this.Controls.Add(this.lblTermin);
			this.Controls.Add(this.dtpStart);
			this.Controls.Add(this.lblStart);
			this.Controls.Add(this.txbTage);
			this.Controls.Add(this.lblTage);
			this.Controls.Add(this.lblTitel);
			this.Controls.Add(this.pnl1);
			this.Controls.Add(this.pnl2);
			this.Controls.Add(this.pnl3);
			this.BackColor = System.Drawing.Color.Maroon;
			this.Menu = this.menueP;
			this.sip.EnabledChanged += new System.EventHandler(this.sip_EnabledChanged);
			this.MinimizeBox = false;
			this.Text = resources.GetString("this.Text");
			this.Load += new System.EventHandler(this.DatenPflegeLoad);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Setze die aktuelle Culture-Info; 
		/// setze den falsch-positiv-Schalter DtpStart_valueChanged auf false
		/// hole die aktuellen Textressourcen
		/// Bestimme den DpiFaktor für die intelligente Tastatur
		/// </summary>
		private void DatenPflegeLoad(object sender, System.EventArgs e)
		{
			// ci is used in BtnRunClick to format the target date as a culture short date.
			ci					= new CultureInfo( CultureInfo.CurrentCulture.Name );
			fBem				= false;
			txtPTermin			= resDP.GetString("lblPTermin.Text");

			// DilFaktoren zur Umrechnung der Fontdaten nach dem Öffnen der Tastatur
			dpiFaktorX			= 0;
			dpiFaktorY			= 0;

			Graphics g			= this.CreateGraphics(); 
			// This is an integer scale factor for the note box position. For example, 96 dpi gives
			// 1, 192 gives 2 and 131 gives round(1.36) = 1.
			dpiFaktorX			= Convert.ToInt32 (Math.Round(g.DpiX / 96));
			dpiFaktorY			= Convert.ToInt32 (Math.Round(g.DpiY / 96));
			g.Dispose();
		}

		#region DiffTageBerechnung
		/// <summary>
		/// Die Tagesdifferenz wird berechnet
		/// <para> lStartTag			= letztes Startdatum</para>
		/// <para> dtpStart.Value		= neues Startdatum</para>
		/// <para> diffTage				= Differenz in Tagen</para>
		/// <para>
		/// Eine Problem bleibt:
		/// Im Schaltjahr sind es 366 Tage im Jahr. Soll das berücksichtigt werden?
		/// </para>
		/// </summary>
		private void DiffTageBerechnen()
		{
			DateTime	ls			= LetzterStartTag;
			DateTime	ns			= dtpStart.Value;
			int			lsTag		= ls.Day;
			int			nsTag		= ns.Day;
			int			lsMon		= ls.Month;
			int			nsMon		= ns.Month;
			int			lsYea		= ls.Year;
			int			nsYea		= ns.Year;
			// For the same month, the result is a plain day difference, e.g. 3rd to 29th gives 26.
			if(lsMon == nsMon && lsYea == nsYea)
			{
				diffTage		= nsTag - lsTag;
			}
			else if((lsMon == (nsMon - 1) && lsYea == nsYea) || (lsMon == 12 && nsMon == 1 && lsYea + 1 == nsYea))
			{
				diffTage		= DateTime.DaysInMonth(lsYea,lsMon) - lsTag + nsTag;
			}
			else
			{
				// Any longer span counts the calendar days between both starts, years and the
				// months between included, e.g. 30 Jan to 2 Mar in a leap year gives 32.
				diffTage		= (ns.Date - ls.Date).Days;
			}
		}
		#endregion

		/// <summary>
		/// Update der Daten in den ArrayList für die Rückübernahme der Daten in die XML-Datei
		/// </summary>
		private void DatenUpdate()
		{
			// The order must match the alItem indices, because the caller reads by position.
			// termin stays null here when the two-argument constructor was used and BtnRunClick
			// never ran.
			alDatenNeu			= new ArrayList();
			alDatenNeu.Add(dtpStart.Value.ToString());
			alDatenNeu.Add(termin);
			alDatenNeu.Add(dtpITermin.Value.ToString());
			alDatenNeu.Add(cmbLok.SelectedItem);
			alDatenNeu.Add(lblAnzIstWert.Text);
			alDatenNeu.Add(cmbAusp.SelectedItem);
			// Stored as decimal, not as a string like the other entries.
			alDatenNeu.Add(nudVBl.Value);
			alDatenNeu.Add(txbBem.Text);
		}

		/// <summary>
		/// <para>
		/// Aktuelle Tage nach Startterminänderung werden bestimmt.
		/// Differenz in Tage.
		/// Neuer Sollterminvorschlag
		/// </para>
		/// 1. Behandlung ungültiger Starttermindaten
		/// <para>
		/// 	DiffTage	= 28 if LetzterStartTag =
		/// 	new DateTime(1,1,1)</para>
		/// 2. abgefangen wenn neuer Starttermin älter als alter Starttermin
		/// </summary>
		private void BtnRunClick(object sender, System.EventArgs e)
		{
			// DateTime(1,1,1) is the default of an unset DateTime and marks "no previous start
			// known".
			DateTime	min			= new DateTime(1,1,1);
			try
			{
				#region Behandlung ungültige Startterminangaben
				// Abfangen, wenn das alte Datum ungültig ist ==> alte Zykluslänge = neue Zykluslänge
				// Durchlauf letzter Zyklus = true, gleiche Termindifferenzbehandlung
				// Durchlauf letzter Zyklus = false, Termindifferenzbehandlung lt. vorhandener Vorgabe
				// Problem: Starttermin wird geändert und Taste Berechnung betätigt; 
				// 			dann Menu-Update Ok Anpassung sollte erstellt werden.
				if(iLeZy==99)
				{
					// For the last cycle, the previous start comes from dtVZS and replaces any
					// value set earlier.
					LetzterStartTag	= dtVZy;
				}
				if(LetzterStartTag == min)
				{
					// With no previous start, the day count defaults to 28.
					diffTage		= 28;
				}
				// Abfangen, wenn der neue Starttermin in der Vergangenheit dokumentiert wird, obwohl der alte Zyklus noch aktiv ist
				else if(LetzterStartTag >=  dtpStart.Value)
				{
					// After the message the day count and target date stay as they are.
					MessageBox.Show(resDP.GetString ("mbTermin"));
					return;
				}
				else
				{
					DiffTageBerechnen();
				}

				lblAnzIstWert.Text	= Convert.ToString(diffTage);
				// The suggested date is two weeks before the expected end, e.g. start 1 Mar with
				// dsTage 28 gives 15 Mar.
				eiTermin			= dtpStart.Value.AddDays(dsTage - 14);
				termin				= string.Format(ci,"{0:d}",eiTermin);
				lblPTermin.Text		= txtPTermin + " " + termin;
				dtpITermin.Value	= eiTermin;
				#endregion
			}
			catch (System.FormatException fEx)
			{
				MessageBox.Show(fEx.Message + ": " + resDP.GetString("FormatExeption"));
			}
			catch (Exception Err)
			{
				MessageBox.Show(Err.Message);
			}
		}

		/// <summary>
		/// Nachfrage, wird der Dialog verlassen, werden die alten Zyklusdaten nicht überschrieben
		/// 
		/// </summary>
		private void MnuCancel_Click(object sender, System.EventArgs e)
		{
			// Button1 makes Yes the default answer.
			DialogResult abfrage	= MessageBox.Show(resDP.GetString ("mbCancel"),"Stop",MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk,MessageBoxDefaultButton.Button1);

			
			if(abfrage == DialogResult.Yes)
			{
				// No tells the caller to keep the old data. alDatenNeu stays null, so GetDaten
				// returns null.
				this.DialogResult	= DialogResult.No;
				sip.Enabled			= false;
				fBem				= false;
				this.Close();
			}
		}

		/// <summary>
		/// Update der Daten in den ArrayList für die Rückübernahme der Daten in die XML-Datei
		/// </summary>
		private void MnuUpdate_Click(object sender, System.EventArgs e)
		{
			try
			{
				DatenUpdate();
				// Yes tells the caller to read GetDaten.
				this.DialogResult	= DialogResult.Yes;
				sip.Enabled			= false;
				fBem				= false;
				this.Close();
			}
			catch (System.FormatException fEx)
			{
				MessageBox.Show(fEx.Message + ": " + resDP.GetString("FormatExeption"));
			}
			catch (Exception Err)
			{
				MessageBox.Show(Err.Message);
			}
		}

		private void sip_EnabledChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Intelligente Tastatur aktiviert, wenn die Bemerkungsbox angeklickt wird. 
		/// Die Dpi-Faktoren werden präventiv in die Location geschrieben.
		/// FBem wird auf true gesetzt
		/// </summary>
		private void TxbBem_GotFocus(object sender, System.EventArgs e)
		{
			sip.Enabled			= true;
            // Moves the note box up to y 105 so the input panel does not cover it. The position is
            // scaled by the dpi factor, e.g. (164, 210) at 192 dpi.
            txbBem.Location = new System.Drawing.Point(82 * dpiFaktorX, 105 * dpiFaktorY);
			fBem				= true;
		}

		/// <summary>
		/// Die intelligente Tastatur wird geschlossen, wenn der Bemerkungseintrag 
		/// verlassen wird. Location wird prophylaktisch korrekt gesetzt
		/// fBem wird falsch
		/// </summary>
		private void TxbBem_LostFocus(object sender, System.EventArgs e)
		{
			sip.Enabled			= false;
            // Puts the box back at its designer position, y 205, scaled the same way.
            txbBem.Location = new System.Drawing.Point(82 * dpiFaktorX, 205 * dpiFaktorY);
			fBem				= false;
		}

		/// <summary>
		/// Oberfläche fürs Handy optimieren
		/// </summary>
		private void TxbBem_TextChanged(object sender, System.EventArgs e)
		{
            // Keeps the note on one line. Setting Text re-enters this handler, but the second pass
            // finds nothing to remove, so it stops.
            txbBem.Text		= txbBem.Text.Replace("\r","");
            txbBem.Text		= txbBem.Text.Replace("\n","");
		}

		#region TxbBem_KeyPress wird aufgerufen wenn die Taste "Return" betätigt wird.
		/// <summary>
		/// wird die Taste <b>Return</b> gedrückt wird, wird der Tastaturfocus entfernt
		/// </summary>
		void  TxbBem_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// The key is not marked handled, so the line break still reaches the box and
			// TextChanged strips it.
			if(e.KeyChar=='\r') 
			{
				sip.Enabled			= false;
                txbBem.Location = new System.Drawing.Point(82 * dpiFaktorX, 205 * dpiFaktorY);
				fBem				= false;
				// Moving focus away also triggers TxbBem_LostFocus.
				pnl3.Focus();
			}
		}
        #endregion

		/// <summary>
		/// Aufruf aus dem korrespondierenden Vollbild
		/// </summary>
		public ArrayList GetDaten()
		{
			// Null until MnuUpdate_Click has run successfully.
			return alDatenNeu;
		}
	}
}
