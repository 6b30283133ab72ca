/*
 * Reads TestRail projects, suites, sections, cases and custom field definitions through the REST
 * API wrapper and turns them into the integration's own types, and writes runs, results, cases,
 * suites, sections and attachments back through the same wrapper. Loading a project fetches the
 * project, converts each of its suites, and for each suite loads sections and cases, nests
 * sections under their parents and then hangs cases under their sections. Creating results and
 * cases reads custom required field values from the SyncData store, and creating cases relies on
 * template info. GetProjectAsync and CreateTestRailProject set that template info through
 * TemplateInfoManager, and updating cases reads it from the store. Custom field definitions are
 * converted per field type, and user and milestone fields need extra API lookups to pick a default
 * id.
 */
namespace Ranorex.Integrations.TestRail.Core.Synchronization
{
  using Ranorex.Common.Threading;
  using Ranorex.Common.Types;
  using Ranorex.Common.Validation;
  using Ranorex.Contracts.Integrations;
  using Ranorex.Integrations.TestRail.Core.Extensions;
  using Ranorex.Integrations.TestRail.Core.RestApi;
  using Ranorex.Integrations.TestRail.Core.RestApi.Model;
  using Ranorex.Integrations.TestRail.Core.Resources;
  using Ranorex.Integrations.TestRail.Core.Synchronization.Enums;
  using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading.Tasks;


  /// <summary>
  /// Keeps no mutable state beyond the two injected dependencies, so every call goes to the API
  /// wrapper or reloads the store.
  /// </summary>
  internal sealed class TestRailDataAccess : ITestRailDataAccess
  {
    /// <summary>
    /// CreateTestRunAsync cuts longer run names to this length before sending them.
    /// </summary>
    private const int MaxTestRailRunNameLength = 250; // TestRail restriction
    private readonly ITestRailApiWrapper apiWrapper;
    /// <summary>
    /// Loaded again on each use rather than cached, so values saved to the store between calls are
    /// picked up by the next result or case request.
    /// </summary>
    private readonly IDataStore<SyncData> store;

    public TestRailDataAccess(ITestRailApiWrapper apiWrapper, IDataStore<SyncData> dataStore)
    {
      // CheckNotNull returns its argument, which lets validation and assignment happen in one
      // step.
      this.apiWrapper = apiWrapper.CheckNotNull(nameof(apiWrapper));
      store = dataStore.CheckNotNull(nameof(dataStore));
    }

    /// <summary>
    /// The Select is lazy, so the suite mode check and its exception run only when the caller
    /// enumerates the result, and again on each enumeration. A missing project id becomes -1.
    /// </summary>
    public async Task<IEnumerable<TestRailProjectInfo>> GetProjectInfosAsync()
    {
      IEnumerable<Project> projects = await apiWrapper.GetProjectsAsync();

      return projects.Select(trp =>
      {
        int? projSuiteMode = trp.Suite_mode;
        // A project without a suite mode can't be classified, so one such project makes the whole
        // enumeration fail.
        if (projSuiteMode == null)
        {
          throw new InvalidOperationException(string.Format(ExceptionLocalization.TestRailProjectSuiteModeNotSpecified1A, trp.Name));
        }

        // Enum.Parse receives the mode as a numeric string, so a value of 3 maps to whichever
        // member has value 3, and a number with no named member still parses to that value instead
        // of failing.
        int suiteMode = projSuiteMode.GetValueOrDefault();

        return new TestRailProjectInfo
        {
          Id = new TestRailProjectId(trp.Id.GetValueOrDefault(-1)),
          Name = trp.Name,
          ProjectType = (TestRailProjectSuiteMode)Enum.Parse(typeof(TestRailProjectSuiteMode), suiteMode.ToString()),
          Uri = UrlExtensions.ToBaseUri(trp.Url),
        };
      });
    }

    /// <summary>
    /// Delegates to the id overload and then overwrites BaseUri with the Uri from the info, so the
    /// returned project carries the address found by GetProjectInfosAsync.
    /// </summary>
    public async Task<TestRailProject> GetProjectAsync(TestRailProjectInfo projectInfo, IntervalProgress<string> progress = null)
    {
      projectInfo.CheckNotNull(nameof(projectInfo));

      TestRailProject testRailProject = await GetProjectAsync(projectInfo.Id, progress);
      testRailProject.BaseUri = projectInfo.Uri;

      return testRailProject;
    }

    /// <summary>
    /// Progress starts at 0.1 after the project lookup, and each converted suite adds 1 / suite
    /// count. With 4 suites the reports are 0.35, 0.6, 0.85 and 1.1, and the last is clamped to
    /// 1.0.
    /// </summary>
    public async Task<TestRailProject> GetProjectAsync(TestRailProjectId projectId, IntervalProgress<string> progress = null)
    {
      Project nativeTestRailProj = await apiWrapper.GetProjectAsync(projectId);

      // The report comes before the null check, so a missing project still reports progress, with
      // a null name, before the exception.
      progress?.Report(0.1, nativeTestRailProj?.Name);

      if (nativeTestRailProj == null)
      {
        throw new ArgumentException(string.Format(ExceptionLocalization.NoProjectForId1A, projectId));
      }

      IEnumerable<Suite> testRailSuites = await apiWrapper.GetSuitesAsync(projectId);
      var suitesForProject = new List<TestRailSuite>();
      // With zero suites the loop body never runs, so the division by totalWork never happens.
      var totalWork = testRailSuites.Count();
      double currentProgress = 0.1;

      foreach (var suite in testRailSuites)
      {
        suitesForProject.Add(await CreateSuiteFromTestRailSuiteAsync(suite));
        currentProgress += 1.0 / totalWork;
        progress?.Report(Math.Min(currentProgress, 1.0), null);
      }

      var testRailProject = nativeTestRailProj.ToTrWrapperType();
      testRailProject.TestSuites = suitesForProject;
      // Template info is looked up after all suites have been converted, using the same store that
      // case creation and update read from.
      testRailProject.TemplateInfo = await TemplateInfoManager.TryUpdateTemplateInfoAsync(apiWrapper, store, testRailProject.Id);

      return testRailProject;
    }

    /// <summary>
    /// Include_all is false, so the run contains only the ids of the passed cases. A name of 300
    /// characters is cut to its first 250, and a null name is sent unchanged.
    /// </summary>
    public async Task<TestRailRun> CreateTestRunAsync(TestRailProject project, TestRailSuite suite, Name runName, List<TestRailCase> trCases)
    {
      string name = runName.Value;
      if (name != null && name.Length > MaxTestRailRunNameLength)
      {
        name = name.Substring(0, MaxTestRailRunNameLength);
      }

      var testRun = new TestRun
      {
        Name = name,
        Case_ids = new System.Collections.ObjectModel.ObservableCollection<int>(trCases.Select(c => c.Id.Value)),
        Include_all = false,
        Suite_id = suite.Id.Value,
        Project_id = project.Id.Value,
      };

      return TestRailRun.FromProxy(await apiWrapper.AddRunAsync(project.Id, testRun));
    }

    /// <summary>
    /// Not async: it returns the wrapper's task directly. It overwrites the caller's
    /// result.CustomRequiredFields with the stored ResultFields before sending, and passes the
    /// retry settings through unchanged.
    /// </summary>
    public Task AddResultForCaseAsync(TestRailRunId runId, TestRailCase testCase, ResultRequest result, int retryCount, TimeSpan? retryTimeOut)
    {
      SyncData data = store.Load();

      result.CustomRequiredFields = data.ResultFields.ToDictionary();

      return apiWrapper.AddResultForCaseAsync(runId, testCase.Id, result, retryCount, retryTimeOut);
    }

    public async Task<TestRailRun> GetTestRunAsync(TestRailRunId runId)
    {
      return TestRailRun.FromProxy(await apiWrapper.GetRunAsync(runId));
    }

    /// <summary>
    /// Differs from UpdateTestRunInPlanAsync only in which wrapper call receives the converted run.
    /// </summary>
    public async Task<TestRailRun> UpdateTestRunAsync(TestRailRunId runId, TestRailRun run)
    {
      return TestRailRun.FromProxy(await apiWrapper.UpdateRunAsync(runId, run.ToNativeTrRun()));
    }

    public async Task<TestRailRun> UpdateTestRunInPlanAsync(TestRailRunId runId, TestRailRun run)
    {
      return TestRailRun.FromProxy(await apiWrapper.UpdateRunInPlanAsync(runId, run.ToNativeTrRun()));
    }

    public async Task<TestRailProject> CreateTestRailProject(TestRailProject project)
    {
      // The template info is written to both the passed-in project and the returned createdProject.
      TestRailProject createdProject = (await apiWrapper.AddProjectAsync(project.ToNativeTrProject())).ToTrWrapperType();
      // Template info is looked up with the id from the creation response, not from the project
      // that was passed in.
      project.TemplateInfo = await TemplateInfoManager.TryUpdateTemplateInfoAsync(apiWrapper, store, createdProject.Id);
      createdProject.TemplateInfo = project.TemplateInfo;

      return createdProject;
    }

    public async Task<TestRailSuite> CreateTestRailSuite(TestRailProject project, TestRailSuite suite)
    {
      return (await apiWrapper.AddSuiteAsync(project.Id, suite.ToNativeTrSuite())).ToTrWrapperType();
    }

    public async Task<TestRailSection> CreateTestRailSection(TestRailProject project, TestRailSuite suite, TestRailSection section)
    {
      return (await apiWrapper.AddSectionAsync(project.Id, section.ToNativeTrSection(suite))).ToTrWrapperType();
    }

    /// <summary>
    /// Template id and case type id come from project.TemplateInfo, which GetProjectAsync or
    /// CreateTestRailProject fill in. Required custom field values come from the stored CaseFields.
    /// </summary>
    public async Task<TestRailCase> CreateTestRailCase(TestRailProject project, TestRailSection section, TestRailCase testCase)
    {
      Case nativeCase = testCase.ToNativeTrCase(project.TemplateInfo.TemplateId, project.TemplateInfo.CaseTypeId);
      SyncData data = store.Load();
      nativeCase.CustomRequiredFields = data.CaseFields.ToDictionary();

      return (await apiWrapper.AddCaseAsync(section.Id, nativeCase)).ToTrWrapperType();
    }

    /// <summary>
    /// Template info here comes from the project saved in the store rather than from a parameter.
    /// Unlike case creation, no custom required fields are attached.
    /// </summary>
    public async Task<TestRailCase> UpdateTestRailCase(TestRailCaseId id, TestRailCase updatedTestCase)
    {
      TestRailTemplateInfo templateInfo = store.Load().TestRailProject.TemplateInfo;

      return (await apiWrapper.UpdateCaseAsync(id, updatedTestCase.ToNativeTrCase(templateInfo.TemplateId, templateInfo.CaseTypeId))).ToTrWrapperType();
    }

    /// <summary>
    /// Case and result field lookups share ConvertDefinitionsToFields. An empty projectOpt limits
    /// the result to fields with a global configuration.
    /// </summary>
    public async Task<IEnumerable<TestRailCustomField>> GetCustomCaseFieldsForProjectAsync(Opt<TestRailProject> projectOpt)
    {
      IEnumerable<FieldDefinition> fields = await apiWrapper.GetCaseFieldsAsync();

      return await ConvertDefinitionsToFields(fields, projectOpt);
    }

    public async Task<IEnumerable<TestRailCustomField>> GetCustomResultFieldsForProjectAsync(Opt<TestRailProject> projectOpt)
    {
      IEnumerable<FieldDefinition> fields = await apiWrapper.GetResultFieldsAsync();

      return await ConvertDefinitionsToFields(fields, projectOpt);
    }

    public async Task UploadAttachmentToRunAsync(TestRailRunId runId, string filePath)
    {
      await apiWrapper.AddAttachmentToRunAsync(runId, filePath);
    }

    /// <summary>
    /// If no plan entry contains the run, the method returns without uploading and without an
    /// error.
    /// </summary>
    public async Task UploadAttachmentToPlanEntryAsync(TestRailPlanId planId, TestRailRunId runId, string filePath)
    {
      // 1) Get plan details to find which entry contains this run
      TestplanDetailInfo planInfo = await apiWrapper.GetPlanAsync(planId);

      // 2) Look for the run in each entry's Runs
      string entryId = null;
      if (planInfo.Entries != null)
      {
        foreach (TestrunEntryInfo entry in planInfo.Entries)
        {
          if (entry.Runs != null)
          {
            foreach (var runDict in entry.Runs)
            {
              // Each runDict might have "id" => long
              object rawId;
              // Only ids boxed as long are compared. For runId 42, a stored (long)42 matches,
              // while an id stored as another numeric type is skipped.
              if (runDict.TryGetValue("id", out rawId) && rawId is long)
              {
                long actualId = (long)rawId;
                if (actualId == runId.Value)
                {
                  // We found the matching run, so its entry is the target
                  entryId = entry.Id;
                  // This break leaves only the loop over runs; the check below leaves the loop
                  // over entries.
                  break;
                }
              }
            }
          }

          if (entryId != null)
          {
            break;
          }
        }
      }

      // 3) If we found an entryId, upload the attachment
      if (!string.IsNullOrEmpty(entryId))
      {
        // The attachment goes to the whole plan entry that holds the run, found through the entry
        // id.
        await apiWrapper.AddAttachmentToPlanEntryAsync(planId, entryId, filePath);
      }
    }

    /// <summary>
    /// Lazily converts cases with the same rules as ConvertListOfCasesFromTestRailToCasesBySection,
    /// so a case without an id throws only during enumeration.
    /// </summary>
    public async Task<IEnumerable<TestRailCase>> GetTestCasesForSuiteAsync(TestRailProjectInfo projectInfo, TestRailSuiteId suiteId)
    {
      IEnumerable<Case> trCases = await apiWrapper.GetCasesForSuiteAsync(projectInfo.Id, suiteId);

      return trCases.Select(trCase =>
      {
        int? caseId = trCase.Id;
        if (caseId == null)
        {
          throw new InvalidOperationException(ExceptionLocalization.TestRailCaseNoId);
        }

        int castCaseId = caseId.GetValueOrDefault();
        var testCase = new TestRailCase
        {
          Id = new TestRailCaseId(castCaseId),
          Name = trCase.Title,
        };

        int? custAutomationType = trCase.Custom_automation_type;
        // Only automation type 1 counts as automated; null or any other value gives false.
        testCase.IsAutomated = custAutomationType.GetValueOrDefault(0) == 1;

        int? sectionId = trCase.Section_id;
        testCase.ParentId = new TestRailSectionId(sectionId.GetValueOrDefault(-1));

        return testCase;
      });
    }

    /// <summary>
    /// A global configuration takes precedence, and a project-specific one is looked up only when
    /// there is no global one and a project is given. Definitions with no usable configuration are
    /// skipped. An unsupported type is dropped silently unless its configuration is required, in
    /// which case the whole call fails. Output keeps the order of the definitions.
    /// </summary>
    private async Task<IEnumerable<TestRailCustomField>> ConvertDefinitionsToFields(IEnumerable<FieldDefinition> fieldDefinitions, Opt<TestRailProject> project)
    {
      var fields = new List<TestRailCustomField>();

      foreach (FieldDefinition fieldDef in fieldDefinitions)
      {
        Opt<FieldDefinitionConfig> config = fieldDef.GetGlobalConfig();

        if (!config.HasValue && project.HasValue)
        {
          config = fieldDef.GetConfigForProject(project.Value);
        }

        if (config.HasValue)
        {
          Opt<TestRailCustomField> convertedField = await TryConvertFieldDefToTestRailField(fieldDef, config.Value, project);

          if (!convertedField.HasValue)
          {
            if (config.Value.IsRequired())
            {
              throw new InvalidOperationException("Field " + fieldDef.System_name + " is required, but it is not supported by Ranorex Studio at the moment.");
            }
          }
          else
          {
            fields.Add(convertedField.Value);
          }
        }
      }

      return fields;
    }

    private async Task<Opt<TestRailCustomField>> TryConvertFieldDefToTestRailField(FieldDefinition fieldDef, FieldDefinitionConfig config, Opt<TestRailProject> project)
    {
      TestRailCustomField f = null;

      // A missing Type_id becomes 0. Enum.ToObject accepts any integer, so a type id that matches
      // no case below falls through the switch and leaves f null.
      int fieldType = fieldDef.Type_id.GetValueOrDefault(0);
      var enumValue = (TestRailCustomFieldType)Enum.ToObject(typeof(TestRailCustomFieldType), fieldType);
      switch (enumValue)
      {
        case TestRailCustomFieldType.String:
          f = TestRailCustomStringField.FromNativeField(fieldDef, config);
          break;
        case TestRailCustomFieldType.Integer:
          f = TestRailCustomIntField.FromNativeField(fieldDef, config);
          break;
        case TestRailCustomFieldType.Text:
          f = TestRailCustomTextField.FromNativeField(fieldDef, config);
          break;
        case TestRailCustomFieldType.Url:
          f = TestRailCustomUrlField.FromNativeField(fieldDef, config);
          break;
        case TestRailCustomFieldType.Checkbox:
          f = TestRailCustomCheckboxField.FromNativeField(fieldDef, config);
          break;
        case TestRailCustomFieldType.Dropdown:
          f = TestRailCustomDropdownField.FromNativeField(fieldDef, config);
          break;
        case TestRailCustomFieldType.User:
          // The user lookup can throw when no active user exists and the field must be set, which
          // aborts the whole field conversion.
          Opt<int> userId = await GetUserIdForFieldAsync(fieldDef, config, project);
          f = TestRailCustomUserField.FromNativeField(fieldDef, config, userId);
          break;
        case TestRailCustomFieldType.Date:
          // Date fields are given the current UTC time when they are converted.
          f = TestRailCustomDateField.FromNativeField(fieldDef, config, DateTime.UtcNow);
          break;
        case TestRailCustomFieldType.Milestone:
          Opt<int> milestoneId = await GetMilestoneIdForFieldAsync(fieldDef, config, project);
          f = TestRailCustomMilestoneField.FromNativeField(fieldDef, config, milestoneId);
          break;
        case TestRailCustomFieldType.Steps:
          f = TestRailCustomStepsField.FromNativeField(fieldDef, config);
          break;
        case TestRailCustomFieldType.StepResults:
          f = TestRailCustomStepResultsField.FromNativeField(fieldDef, config);
          break;
        case TestRailCustomFieldType.Multiselect:
          f = TestRailCustomMultiselectField.FromNativeField(fieldDef, config);
          break;
      }

      return Opt.From(f);
    }

    /// <summary>
    /// Picks the active user with the lowest id, and a null Is_active counts as inactive. For users
    /// 1 (inactive), 2 (active) and 3 (active), id 2 is chosen.
    /// </summary>
    private async Task<Opt<int>> GetUserIdForFieldAsync(FieldDefinition fi, FieldDefinitionConfig config, Opt<TestRailProject> project)
    {
      IEnumerable<User> users = await apiWrapper.GetUsersAsync();
      User user = users.OrderBy(u => u.Id.GetValueOrDefault(-1)).Where(u => u.Is_active.GetValueOrDefault(false)).FirstOrDefault();

      if (user == null && FieldMustBeSet(fi, config, project))
      {
        throw new InvalidOperationException("There are no valid active users to set for field " + fi.Name + ".");
      }

      return Opt.From(user?.Id);
    }

    /// <summary>
    /// Only top-level milestones, those without a Parent_id, are considered, and the lowest id
    /// wins. Without a project no milestone is fetched, and FieldMustBeSet is false in that case,
    /// so no exception follows.
    /// </summary>
    private async Task<Opt<int>> GetMilestoneIdForFieldAsync(FieldDefinition fi, FieldDefinitionConfig config, Opt<TestRailProject> project)
    {
      Milestone milestone = null;
      if (project.HasValue)
      {
        milestone = (await apiWrapper.GetMilestonesAsync(project.Value.Id))
                                              .OrderBy(m => m.Id.GetValueOrDefault(-1))
                                              .Where(m => !m.Parent_id.HasValue)
                                              .FirstOrDefault();
      }

      if (milestone == null && FieldMustBeSet(fi, config, project))
      {
        throw new InvalidOperationException("There are no valid milestones to set for field " + fi.Name + ".");
      }

      return Opt.From(milestone?.Id);
    }

    /// <summary>
    /// True only when a project is given and the field is required, active and used by the
    /// TestCaseText template. All four conditions must hold.
    /// </summary>
    private bool FieldMustBeSet(FieldDefinition fi, FieldDefinitionConfig config, Opt<TestRailProject> projectOpt)
    {
      return projectOpt.HasValue &&
             config.IsRequired() &&
             fi.IsActive() &&
             fi.IsForTemplate(TestRailTestCaseTemplate.TestCaseText);
    }

    /// <summary>
    /// ChildItems is built inside the initializer, so any exception from building the section tree
    /// surfaces before ParentId is assigned.
    /// </summary>
    private async Task<TestRailSuite> CreateSuiteFromTestRailSuiteAsync(Suite testRailSuite)
    {
      int? suiteId = testRailSuite.Id;
      if (suiteId == null)
      {
        throw new ArgumentException(ExceptionLocalization.TestRailSuiteNoId);
      }

      int castSuiteId = suiteId.GetValueOrDefault();

      var suite = new TestRailSuite
      {
        Id = new TestRailSuiteId(castSuiteId),
        Name = testRailSuite.Name,
        ChildItems = await CreateItemTreeFromTestRailSuiteItemsAsync(testRailSuite),
      };

      int? rootProject = testRailSuite.Project_id;
      suite.ParentId = new TestRailProjectId(rootProject.GetValueOrDefault(-1));

      return suite;
    }

    /// <summary>
    /// Sections whose parent id is found in the map are appended to that parent's ChildItems in
    /// list order. All others become roots, including a section whose parent was not returned.
    /// ToDictionary throws if two sections share an id.
    /// </summary>
    private async Task<IEnumerable<TestRailTestSuiteItem>> CreateItemTreeFromTestRailSuiteItemsAsync(Suite testRailSuite)
    {
      int? testRailProjectId = testRailSuite.Project_id;
      if (testRailProjectId == null)
      {
        throw new ArgumentException(ExceptionLocalization.TestRailSuiteNoProjectId);
      }

      int castRailProject = testRailProjectId.GetValueOrDefault();

      int? testRailSuiteId = testRailSuite.Id;
      if (testRailSuiteId == null)
      {
        throw new ArgumentException(ExceptionLocalization.TestRailSuiteNoId);
      }

      int castRailSuite = testRailSuiteId.GetValueOrDefault();

      var trProjectId = new TestRailProjectId(castRailProject);
      var trSuiteId = new TestRailSuiteId(castRailSuite);

      IEnumerable<Section> trSectionsEnumerable = await apiWrapper.GetSectionsAsync(trProjectId, trSuiteId);
      IEnumerable<Case> trCases = await apiWrapper.GetCasesForSuiteAsync(trProjectId, trSuiteId);

      var trSections = trSectionsEnumerable.ToList();
      var listOfCases = trCases.ToList();

      List<TestRailSection> allSections = trSections.Select(trsection => trsection.ToTrWrapperType()).ToList();
      IDictionary<TestRailSectionId, TestRailSection> sectionMap = allSections.ToDictionary(s => s.Id, s => s);
      var rootLevelSections = new List<TestRailSection>();
      foreach (TestRailSection section in allSections)
      {
        if (section.ParentId is TestRailSectionId parentId && sectionMap.TryGetValue(parentId, out TestRailSection parentSection))
        {
          // ChildItems is replaced by a new list each time rather than changed in place, so each
          // parent's child list is rebuilt on every append.
          List<TestRailTestSuiteItem> childItems = parentSection.ChildItems?.ToList() ?? new List<TestRailTestSuiteItem>();
          childItems.Add(section);
          parentSection.ChildItems = childItems;
        }
        else
        {
          rootLevelSections.Add(section);
        }
      }

      // Cases are attached only after nesting is complete, so the recursive walk below reaches
      // every nested section.
      Dictionary<TestRailSectionId, IList<TestRailCase>> casesBySection = ConvertListOfCasesFromTestRailToCasesBySection(listOfCases);
      AddCasesToSectionTree(rootLevelSections, casesBySection);

      return rootLevelSections;
    }

    /// <summary>
    /// Groups cases by section id, keeping API order within each group. Cases whose section is not
    /// in the tree stay in the dictionary and are never attached by AddCasesToSectionTree.
    /// </summary>
    private Dictionary<TestRailSectionId, IList<TestRailCase>> ConvertListOfCasesFromTestRailToCasesBySection(IEnumerable<Case> trCases)
    {
      var casesBySection = new Dictionary<TestRailSectionId, IList<TestRailCase>>();
      foreach (Case trCase in trCases)
      {
        int? caseSectionId = trCase.Section_id;
        if (caseSectionId == null)
        {
          throw new InvalidOperationException(ExceptionLocalization.TestRailCaseNoSectionId);
        }

        var castCaseSecId = new TestRailSectionId(caseSectionId.GetValueOrDefault());
        if (!casesBySection.ContainsKey(castCaseSecId))
        {
          casesBySection.Add(castCaseSecId, new List<TestRailCase>());
        }

        int? caseId = trCase.Id;
        if (caseId == null)
        {
          throw new InvalidOperationException(ExceptionLocalization.TestRailCaseNoId);
        }

        int castCaseId = caseId.GetValueOrDefault();
        IList<TestRailCase> casesForSection = casesBySection[castCaseSecId];
        var testRailCase = new TestRailCase
        {
          Id = new TestRailCaseId(castCaseId),
          Name = trCase.Title,
        };

        int? custAutomationType = trCase.Custom_automation_type;
        testRailCase.IsAutomated = custAutomationType.GetValueOrDefault(0) == 1;

        int? sectionId = trCase.Section_id;
        testRailCase.ParentId = new TestRailSectionId(sectionId.GetValueOrDefault(-1));

        casesForSection.Add(testRailCase);
      }

      return casesBySection;
    }

    /// <summary>
    /// Walks the tree depth first. Within each section, cases are appended after its subsections,
    /// and the recursion visits only the section items. The child sections are the same objects
    /// held in childItems, so their updates persist when the list is assigned back.
    /// </summary>
    private void AddCasesToSectionTree(IEnumerable<TestRailSection> sections, Dictionary<TestRailSectionId, IList<TestRailCase>> casesBySection)
    {
      foreach (TestRailSection section in sections)
      {
        TestRailSectionId trSectionId = section.Id;

        List<TestRailTestSuiteItem> childItems = section.ChildItems.ToList();
        if (casesBySection.ContainsKey(trSectionId))
        {
          childItems.AddRange(casesBySection[trSectionId]);
        }

        AddCasesToSectionTree(childItems.OfType<TestRailSection>(), casesBySection);
        section.ChildItems = childItems;
      }
    }
  }
}
