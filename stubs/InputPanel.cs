// Stand-in for the handheld's soft keyboard (Microsoft.WindowsCE.Forms.InputPanel), a device
// that this desktop build has not got. It only keeps its Enabled state and reports changes.
using System;

namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel
	{
		private bool enabled;

		public event EventHandler EnabledChanged;

		public bool Enabled
		{
			get { return enabled; }
			set
			{
				if (enabled != value)
				{
					enabled = value;
					if (EnabledChanged != null)
					{
						EnabledChanged(this, EventArgs.Empty);
					}
				}
			}
		}
	}
}
