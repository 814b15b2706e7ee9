using System;
using System.IO;
using System.Linq;
using Plugin.App.Cache;
using Plugin.App.Extensions;
using Plugin.App.Models;
using Plugin.App.Queues;
using Xunit;

namespace Plugin.Tests
{
    public class LoadTests
    {
        [Fact]
        public void FirstLoadWritesConfigAndNextLoadSendsStatus()
        {
            using (var run = new PluginRun())
            {
                // With no config present, the load must write one with a non-empty MachineId, and
                // Unload must log the stop.
                File.Delete(run.ConfigPath);
                run.Load().Unload();

                var config = File.ReadAllText(run.ConfigPath).GetObjectFromXML<Config>();
                Assert.NotEqual(Guid.Empty, config.MachineId);
                Assert.True(run.Printed("log info", "Plugin stopped."));

                // The second load reads the config that the first load wrote, and the status it
                // posts must carry the same MachineId.
                run.WriteConfig(config);
                run.Load();

                var status = Assert.Single(run.State.Statuses);
                Assert.Equal(config.MachineId, (Guid)status["MachineId"]);
                Assert.Equal(Consts.ReleaseVersion, (string)status["ReleaseVersion"]);
                Assert.True(run.Printed("log info", "/status"));
            }
        }

        [Fact]
        public void HostOlderThan79IsRefused()
        {
            using (var run = new PluginRun())
            {
                Assert.ThrowsAny<Exception>(() => run.Load("7.8"));
                Assert.True(run.Printed("log error", "the minimum version is 7.9.x"));
            }
        }

        [Fact]
        public void QueueKeepsFifoOrderAcrossNewCacheOnSameFolder()
        {
            // Both queues open the same new temp folder and region, so the second queue sees what
            // the first one enqueued.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Func<CachedQueue<OrderExternalData>> open = () => new CachedQueue<OrderExternalData>(
                new CacheBuilder().SetFolderPath(folder).SetRegionName("Queue").GetCache<OrderExternalData>());

            var first = open();
            Assert.Null(first.Peek());
            // Worked through: a, b and c go in, and Peek on the second queue returns a without
            // removing it. Dequeue then removes a, and d joins at the tail. The next three
            // dequeues give b, c and d, and a dequeue on the empty queue gives null.
            new[] { "a", "b", "c" }.ToList().ForEach(card => first.Enqueue(new OrderExternalData { PreviousCardNumber = card }));

            var second = open();
            Assert.Equal("a", second.Peek().PreviousCardNumber);
            Assert.Equal("a", second.Dequeue().PreviousCardNumber);
            second.Enqueue(new OrderExternalData { PreviousCardNumber = "d" });
            Assert.True(second.Contains(item => item.PreviousCardNumber == "c"));
            Assert.Equal(new[] { "b", "c", "d" }, new[] { second.Dequeue(), second.Dequeue(), second.Dequeue() }.Select(i => i.PreviousCardNumber));
            Assert.Null(second.Dequeue());
        }

        [Fact]
        public void StoreItemsReachSchoolServer()
        {
            using (var run = new PluginRun().Load())
            {
                PluginRun.WaitFor(() => run.State.ReceivedStoreItems != null);
                Assert.Equal(run.State.StoreItems.ToString(), run.State.ReceivedStoreItems.ToString());
            }
        }

        [Fact]
        public void WrongTokenAndPasswordAreLoggedAndNothingIsSent()
        {
            using (var run = new PluginRun(token: "wrong", password: "wrong").Load())
            {
                PluginRun.WaitFor(() => run.Printed("log error", "При передаче товаров на сервер произошел сбой: \"The remote server returned an error: (401)"));
                Assert.True(run.Printed("log error", "/status\" статусом 401"));
                Assert.Empty(run.State.Statuses);
                Assert.Null(run.State.ReceivedStoreItems);
            }
        }
    }
}
