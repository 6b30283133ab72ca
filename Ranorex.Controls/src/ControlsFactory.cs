/*
 * Builds data binding presenters for the test case and module group binding views. Each method
 * pairs a view with a model, a column factory that sets the grid's columns, a set of flags and a
 * DataSourceType naming what is bound. The module group method fills both out presenters from one
 * model, so its variables and constants views read the same data.
 */
using Aga.Controls.Tree;
using Ranorex.Controls.Models;
using Ranorex.Controls.Properties;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Core.Validation;
using Ranorex.Libs;

namespace Ranorex.Controls
{
	internal static class ControlsFactory
	{
		internal static IDataBindingPresenter CreateTestCaseVariableBindingControl(IDataBindingView connectorView,
			TestCaseNode testCaseNode, bool limitedEditMode, bool enabled, IDataBindingModel dataBindingModel)
		{
			// The fifth flag is false only for the root test case, and the test case root's name
			// is passed alongside it.
			return new DataBindingPresenter(connectorView, dataBindingModel, new VarBindingColumnFactory(),
				false, false,
				limitedEditMode,
				enabled,
				!testCaseNode.IsRootTestCase,
				testCaseNode.Root.Name,
				DataSourceType.TestVariable);
		}

		internal static IDataBindingPresenter CreateTestCaseParamBindingControl(IDataBindingView paramBindingView,
			TestCaseNode testCaseNode, bool limitedEditMode, bool enabled, IDataBindingModel dataBindingModel)
		{
			// Unlike the variable binding, the second flag follows !limitedEditMode and the fifth
			// is always true.
			return new DataBindingPresenter(paramBindingView, dataBindingModel, new ParamBindingColumnFactory(),
				false, !limitedEditMode,
				limitedEditMode,
				enabled,
				true,
				testCaseNode.Root.Name,
				DataSourceType.TestParameter);
		}

		internal static void CreateModuleGroupBindingControls(
			IDataBindingView variableView,
			IDataBindingView constantsView,
			ModuleGroupNode moduleGroupNode,
			bool limitedEditMode,
			bool enabled,
			out IDataBindingPresenter variablePresenter,
			out IDataBindingPresenter constantsPresenter)
		{
			// Built once with a null second argument and shared by both presenters below.
			var model = new Controls.Models.DataBindingModel(moduleGroupNode, null);
			variablePresenter = new DataBindingPresenter(variableView, model, new ModuleGroupVariablesColumnFactory(),
				false, //configureDataBindingEnabled
				true, //enableInitialization
				limitedEditMode, //onlyEditMode
				enabled, //enabled
				!limitedEditMode, //useInDialogs
				DataSourceType.ModuleGroupVariable);

			constantsPresenter = new DataBindingPresenter(constantsView, model, new ModuleGroupConstantsColumnFactory(),
				false, //configureDataBindingEnabled
				true, //enableInitialization
				limitedEditMode, //onlyEditMode
				enabled, //enabled
				!limitedEditMode, //useInDialogs
				DataSourceType.ModuleGroupConstant);
		}
	}
}
