using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Data;
using System.Reflection;


namespace Kovula
{
	/// <summary>
	/// Info-Fenster (Infomationen über die Autoren etc).
	/// </summary>
	public class InfoScreen : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private string pathHelp;										// Pfad für das Hilfsprogramm
		private string meineVersion;									// Entwicklerversion

		private System.Windows.Forms.Label lblTitel;										// Titelzeile
		private System.Windows.Forms.Label lblInfo;										// Beschreibung
		private System.Windows.Forms.Button btnHelp;

		/// <summary>
		/// Konstrukor ohne Pfadangabe
		/// </summary>
		public InfoScreen()
		{
			// Without a path, Kovula.htm is looked for in the working directory.
			pathHelp = String.Empty;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Konstruktor, der neben der Entwicklerversion auch den Pfad für das Hilfsprogramm entgegennimmt. 
		/// </summary>
		/// <param name="path">Pfad für das Hilfsprogramm-->verminderte Funktionalität für WM_SmartphonePocketPC :-(</param>
		public InfoScreen( string path )
		{
			// Stored before InitializeComponent. The parameterless constructor leaves pathHelp empty
			// and meineVersion null.
			pathHelp = path;
			Assembly				thisExe;
			// The version must be read before InitializeComponent, because lblInfo's text is built
			// from meineVersion there.
			thisExe					= System.Reflection.Assembly.GetExecutingAssembly();
			meineVersion			= thisExe.GetName().Version.ToString();

			InitializeComponent();
		}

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
		/// Programm für online-Hilfe starten
		/// </summary>
		private void BtnHelpClick(object sender, System.EventArgs e)
		{
			try
			{
				Process  pHelp			= new Process();
				// Kovula.htm is expected inside pathHelp. The "open" verb lets the shell choose
				// the viewer.
				pHelp.StartInfo.FileName= System.IO.Path.Combine(pathHelp,"Kovula.htm");
				pHelp.StartInfo.Verb	= "open";
				// Mono's shell start never reaches xdg-open, so outside Windows it is called directly.
				if (Environment.OSVersion.Platform == PlatformID.Unix)
				{
					pHelp.StartInfo.Arguments	= "\"" + pHelp.StartInfo.FileName + "\"";
					pHelp.StartInfo.FileName	= "xdg-open";
					pHelp.StartInfo.UseShellExecute	= false;
				}
				pHelp.Start();
				pHelp.Dispose();
			}
			catch(Exception err)
			{
				// The message repeats the combined path so the user can see which file could not
				// be opened.
				MessageBox.Show(err.Message + " Pfad: " + System.IO.Path.Combine(pathHelp,"Kovula.htm"));
			}
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Kovula));
			this.lblTitel = new System.Windows.Forms.Label();
			this.lblInfo = new System.Windows.Forms.Label();
			this.btnHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblTitel
			// 
			this.lblTitel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.lblTitel.Location = new System.Drawing.Point(5, 5);
			this.lblTitel.Size = new System.Drawing.Size(230, 20);
            this.lblTitel.Text = resources.GetString("lblTitel.Text");
			this.lblTitel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblInfo
			// 
			this.lblInfo.Location = new System.Drawing.Point(10, 35);
			this.lblInfo.Size = new System.Drawing.Size(220, 175);
            this.lblInfo.Text = resources.GetString("lblInfo1.Text")
                                    + "\neMail: kontakt@werkzeuge.example \n\nVersion: "
                                    + meineVersion + "\n\n"
                                    + resources.GetString("lblInfo2.Text") + "\n\n"
                                    + resources.GetString("lblInfo3.Text");
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new System.Drawing.Point(50, 225);
			this.btnHelp.Size = new System.Drawing.Size(50, 28);
            this.btnHelp.Text = resources.GetString("btnHelp.Text");
            this.btnHelp.Click += new System.EventHandler(this.BtnHelpClick);
			// 
			// InfoScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 270);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.lblTitel);
			this.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.Text = "Info";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
