using System;

namespace C1.Win.FlexPivot
{
	/// <summary>
	/// EventArgs that is fired by <see cref="C1FlexPivotGrid.DialogOpening"/>.
	/// </summary>
	public class OptionsDialogOpeningEventArgs : EventArgs
	{
		/// <summary>
		/// The dialog that's being opened.
		/// </summary>
		public PrintDocumentOptions Dialog { get; internal set; }
	}

	/// <summary>
	/// EventArgs that is fired by <see cref="C1FlexPivotGrid.DialogOpening"/>.
	/// </summary>
	public class FieldSettingsDialogOpeningEventArgs : EventArgs
	{

		/// <summary>
		/// The dialog that's being opened.
		/// </summary>
		public C1FlexPivotFieldDialog Dialog { get; internal set; }

		/// <summary>
		/// The <see cref="PivotField"/> whose data is shown in the dialog.
		/// </summary>
		public C1.PivotEngine.PivotField PivotField { get; internal set; }
	}

	/// <summary>
	/// Represents the method that handles the opening of the field settings dialog.
	/// </summary>
	public delegate void FieldSettingsDialogOpeningEventHandler(object sender, FieldSettingsDialogOpeningEventArgs e);

	/// <summary>
	/// Represents the method that handles the opening of the options dialog.
	/// </summary>
	public delegate void OptionsDialogOpeningEventHandler(object sender, OptionsDialogOpeningEventArgs e);
}
