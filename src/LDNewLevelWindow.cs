/*
 * Reads the row count, column count and default-open toggle, asks LDField to create a new grid,
 * then closes; Close only closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class LDNewLevelWindow : LDBaseWindow
{
	[SerializeField] private Toggle enableCellsByDefaultToggle;
	[SerializeField] private InputField columnsCountField;
	[SerializeField] private InputField rowsCountField;

	[UICallback]
	public void OkClicked()
	{
		// int.Parse throws on empty or non-numeric text, and then no field is created and the
		// window stays open.
		var rows = int.Parse(rowsCountField.text);
		var cols = int.Parse(columnsCountField.text);
		var isOpen = enableCellsByDefaultToggle.isOn;
		SingleScript<LDField>.I.CreateNew(rows, cols, isOpen);
		SingleScript<LDWindowsController>.I.CloseWindow();
	}

	[UICallback]
	public void CloseClicked()
	{
		SingleScript<LDWindowsController>.I.CloseWindow();
	}
}
