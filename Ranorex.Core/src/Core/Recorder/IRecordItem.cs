/*
 * Covers a record item's code generation and list-view editing. BuildRecordItemLines adds code
 * lines through ICodeGenerationUtils, and CreateEditorControl builds a cell editor through the
 * factory. UpdateValuesFromEditorControl takes the edited text, selected item and variable back.
 */
using Ranorex.Core.Controls;
using Ranorex.Core.Validation;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ranorex.Core.Recorder
{
	internal interface IRecordItem : IValidationResultProvider
	{
		GeneratedLinesResult BuildRecordItemLines(List<string[]> itemLines, CodeGenLanguage language, ICodeGenerationUtils utils);

		Control CreateEditorControl(string fieldName, ListViewItem.ListViewSubItem subItem,
									IEditorControlFactory controlFactory, out bool isDefaultControl, ExtendedCreateControlArgs args);

		RecordItemCells FillRecordItem(ListViewItem owner, System.Drawing.Color variableColor);

		bool UpdateValuesFromEditorControl(string fieldName, string editorText, object selectedItem, CaseInsensitiveString selectedVariable);

		ColumnHeaders GetColumnHeaders();

    }
}
