using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using AdoServerStandIn;
using Ranorex.Contracts.Integrations.ADO;
using Ranorex.Integrations.ADO.Services.Ranorex.Integrations.ADO.Mapping;
using Ranorex.Integrations.ADO.ViewModels;
using Xunit;
using static Ranorex.Libs.Services;

namespace Ranorex.Integrations.ADO.Tests
{
    /// <summary>
    /// The test case mapper's data path (its window and view model are WPF, which does not run here): the API
    /// that the IDE's composition root registers, resolved as the mapper resolves it, loads plans, suites and
    /// cases from the server with the arguments the mapper passes; the mapper's map keeps and saves the mapping.
    /// </summary>
    public class TestCaseMapperTests : IDisposable
    {
        private const string Token = "pat-7f3a";
        private readonly AdoServer server = new AdoServer("fabrikam", Token);

        public TestCaseMapperTests()
        {
            new AdoCompositionRoot().Compose(Locator);
            server.AddProject("Shop");
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private static IAdoApi Api => (IAdoApi)Locator.GetInstance(typeof(IAdoApi));

        [Fact]
        public async Task LoadsPlansSuitesAndCasesAndSavesTheMap()
        {
            var planId = server.AddPlan("Shop", "Release 1");
            server.AddPlan("Other", "Not this project");
            var suiteId = server.AddSuite(planId, "Checkout");
            server.AddSuite(planId, "Search");
            var cardId = server.AddTestCase(planId, suiteId, "Pay by card", "smoke", "ui");
            server.AddTestCase(planId, suiteId, "Pay by invoice");

            // the mapper's token is "Bearer " and the stored personal access token
            var pat = "Bearer " + Token;
            Assert.True(await Api.TestConnectionAsync(server.CollectionUrl, "Shop", "Bearer " + Token));
            var plans = await Api.GetAllTestPlans(server.CollectionUrl, "Shop", pat) as List<TestItem>;
            var plan = Assert.Single(plans);
            Assert.Equal("Release 1", plan.Name);

            var suites = await Api.GetAllTestSuites(server.CollectionUrl, "Shop", pat, plan.Id) as List<TestItem>;
            Assert.Equal(new[] { "Checkout", "Search" }, suites.Select(s => s.Name));

            var checkout = suites[0];
            var cases = await Api.GetAllTestCases(server.CollectionUrl, "Shop", pat, checkout.TestPlanId, checkout.Id) as List<TestItem>;
            Assert.Equal(new[] { "Pay by card", "Pay by invoice" }, cases.Select(c => c.Name));
            Assert.Equal(cardId, long.Parse(cases[0].Id));
            Assert.Equal(new[] { "smoke", "ui" }, cases[0].Tags);
            Assert.Empty(cases[1].Tags);

            var map = new TestCaseMap();
            map.Add(new MappingEntry(long.Parse(cases[0].Id), cases[0].Name, "local-1", "PayByCard", "PayByCard:" + cases[0].Id));
            var file = Path.Combine(Path.GetTempPath(), "ado_test_map_" + Guid.NewGuid().ToString("N") + ".json");
            try
            {
                map.Save(file);
                var loaded = new TestCaseMap();
                loaded.Load(file);
                Assert.Equal("local-1", loaded.GetLocal(cardId));
                Assert.Equal(cardId, loaded.GetAzure("local-1"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public async Task WrongTokenFailsTheConnectionTestAndIsRefusedAsUnauthorized()
        {
            server.AddPlan("Shop", "Release 1");

            Assert.False(await Api.TestConnectionAsync(server.CollectionUrl, "Shop", "Bearer wrong"));
            // the mapper tells an unauthorized load by the exception's message
            var ex = await Assert.ThrowsAsync<WebException>(() => Api.GetAllTestPlans(server.CollectionUrl, "Shop", "Bearer wrong"));
            Assert.Contains("unauthorized", ex.Message.ToLower());
        }
    }
}
