/*
 * Condition evaluators that decide whether IDE commands apply in the current state. Each IsValid
 * reads the state when it is called: the active editor and its project item, the open solution, or
 * a feature flag. It then returns true or false, and none of these classes keeps state between
 * calls.
 */
using System;
using System.Linq;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
    /// <summary>
    /// Sets the IsVisible property from AddTestVariableToTestSuiteCmd to true or false,
    /// depending on whether the current Document is the code file of a module without a recording file
    /// </summary>
    public class IsInsertModuleVariableVisible : IConditionEvaluator
    {
        #region IConditionEvaluator Members
        /// <summary>
        /// Returns true only when all checks pass. There must be an active view with a text editor,
        /// and its file must be a compiled project item. A module GUID must be found for that file,
        /// and no recording file may belong to that code file. Any failed check gives false.
        /// </summary>
        public bool IsValid(object caller, Condition condition)
        {
            if (WorkbenchSingleton.Workbench.ActiveViewContent != null)
            {
                var editor = SharpDevelopHelper.GetTextEditorControl(WorkbenchSingleton.Workbench.ActiveWorkbenchWindow);
                if (editor != null)
                {
                    var pi = ProjectService.FindFile(editor.FileName);
                    if (pi != null && pi.ItemType == ItemType.Compile)
                    {
                        var moduleGuid = RxTestingUtil.GetModuleGuidByFileName(editor.FileName, false, true);
                        if (moduleGuid != null)
                        {
                            var fpi = RecorderUtil.GetRecordingFpiFromCodeFpi(pi);
                            if (fpi == null)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        #endregion
    }
    
    /// <summary>
    /// Sets the IsVisible property from AddTestVariableToTestSuiteCmd to true or false,
    /// depending on whether the current CodeFile contains [UserCodeCollection] attribute.
    /// </summary>
    public class IsAddUserCodeMethodValid : IConditionEvaluator
    {
        #region IConditionEvaluator Members
        /// <summary>
        /// Uses the same class lookup as the insert command, so the result depends on the caret. It
        /// is false when the caret is outside a class body, and true only when the class found
        /// there carries the UserCodeCollection attribute.
        /// </summary>
        public bool IsValid(object owner, Condition condition)
        {
            if (WorkbenchSingleton.Workbench.ActiveViewContent != null)
            {
                var textEditor = SharpDevelopHelper.GetTextEditorControl(WorkbenchSingleton.Workbench.ActiveWorkbenchWindow);
                if (textEditor != null)
                {
                    var pi = ProjectService.FindFile(textEditor.FileName);
                    if (pi != null && pi.ItemType == ItemType.Compile)
                    {
                        var location = RxTestSuiteHelper.GetPreferredInsertLocation(textEditor,
                                                                                    out var clazz);
                        if (clazz != null)
                        {
                            return clazz.HasAttribute<Core.Testing.UserCodeCollectionAttribute>();
                        }
                    }
                }
            }

            return false;
        }
        #endregion
    }

    class AllowMultipleTestSuites : IConditionEvaluator
    {
        public bool IsValid(object owner, Condition condition)
        {
            return FeatureFlags.MultipleTestSuites;
        }
    }

    class ContainsMultipleTestSuites : IConditionEvaluator
    {
        public bool IsValid(object owner, Condition condition)
        {
            // True only when the result holds at least two test suites.
            return ProjectUtil.GetTestSuites().Count() > 1;
        }
    }

    class ContainsTestSequence : IConditionEvaluator
    {
        public bool IsValid(object owner, Condition condition)
        {
            var solution = ProjectService.OpenSolution;
            // False when no solution is open; otherwise true if any project has a test sequence or
            // more than one test suite.
            return solution != null && solution.Projects.Any(project => HasTestSequence(project) ||
                                                                        HasMoreThanOneTestSuite(project));
        }

        static bool HasTestSequence(IProject project)
        {
            // Passes the project's IsFileInProject check along to the test sequence lookup on the
            // project's data.
            return project.ToData().HasTestSequence(project.IsFileInProject);
        }

        static bool HasMoreThanOneTestSuite(IProject project)
        {
            return project.GetTestSuites().Count > 1;
        }
    }
}
