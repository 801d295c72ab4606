/*
 * Stores a delivery in the user database, lets the export response processor read a NovaFlow
 * response file for it, and checks that the file's delivery date ends up on that delivery. A
 * response naming an id with no delivery must make ProcessAsync return false.
 */
namespace Mix2WinNext.Tests.ExternalUpdates
{
    using System;
    using System.IO;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
    using JaltaVan.Mix2WinNext.Entities.User;
    using JaltaVan.Mix2WinNext.ExternalUpdates.ExternalResponses;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Services.History;
    using Xunit;

    public class NovaFlowResponseTests
    {
        // A NovaFlow response: the export id of the dispense job in line 2, column 5; the delivery date in line 4, column 4.
        private static string Response(string id)
        {
            // Each call writes a new, uniquely named .nfl file in the temp folder, so the two
            // responses below do not overwrite each other.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".nfl");
            // The date 03/15/2024 is written month first; the assertion below expects 15 March
            // 2024.
            File.WriteAllText(path, string.Join(Environment.NewLine, "H,NovaFlow", $"J,1,2,3,{id}", "C,1", "D,1,2,03/15/2024", "E", "F"));
            return path;
        }

        [Fact]
        public void ANovaFlowResponseSetsTheDeliveryDate()
        {
            Databases.PresentationCoreStandIn.Install();
            var users = TestProgram.Resolve<IContextFactory<UserDbContext>>();
            var delivery = new Delivery { BrandName = "B", ProductName = "P", ProductDisplayName = "P", ColorCollectionName = "C", BasepaintName = "A", NumberOfCans = 1 };
            using (var context = users.Create())
            {
                context.Deliveries.Add(delivery);
                context.SaveChanges();
            }

            // Setting the delivery date takes only the user database of the delivery service.
            var processor = new ExportResponseProcessor(TestProgram.Resolve<ILogger>(), new DeliveryService(null, null, null, null, null, null, users, null));
            // The saved delivery's id is written into the response, so ProcessAsync finds the row
            // and returns true; .Result blocks until it completes.
            Assert.True(processor.ProcessAsync(Response(delivery.DeliveryId.ToString())).Result);
            Assert.False(processor.ProcessAsync(Response("unknown")).Result);

            using (var context = users.Create())
            {
                // The delivery is read back through a new context, so the date comes from the
                // database and not from a tracked object.
                Assert.Equal(new DateTime(2024, 3, 15), context.Deliveries.Find(delivery.DeliveryId).DeliveryDate);
            }
        }
    }
}
