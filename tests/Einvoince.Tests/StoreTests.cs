/*
 * Checks the entity model itself against a freshly created SQLite schema. It checks that the
 * context exposes its expected number of sets and that every set can be queried. It also checks
 * that a row saved through the DAL and factory gets an identity key and reads back from a new
 * context, and that the database sequences give consecutive values.
 */
using System;
using System.Collections;
using System.Data.Entity;
using System.Linq;
using Einvoince.DAL;
using Einvoince.DAL.Infrastructure;
using Xunit;

namespace Einvoince.Tests
{
    public class StoreTests
    {
        [Fact]
        public void ModelLoadsAndEveryDbSetQueries()
        {
            using (var db = new EinvoinceEntities(TestDb.Create()))
            {
                var sets = typeof(EinvoinceEntities).GetProperties()
                    .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>)).ToList();
                // Each DbSet property is found by reflection and enumerated, and every enumeration
                // runs a query. Any entity whose mapping does not match the created tables
                // therefore fails here.
                Assert.Equal(127, sets.Count);
                foreach (var set in sets)
                    foreach (var row in (IEnumerable)set.GetValue(db)) { }
            }
        }

        [Fact]
        public void AddedRowGetsIdentityKeyAndReadsBack()
        {
            string connection = TestDb.Create();
            var factory = new DatabaseFactory<EinvoinceEntities>(connection);
            var alert = new Alert { TaxCode = "0101234567", Title = "T", From = new DateTime(2024, 1, 2), to = new DateTime(2024, 2, 3), ShowUser = 1 };
            // AlertDAL only adds the row, and the save goes through factory.Get(). The Id being
            // set afterwards shows that the DAL and the factory share one context.
            new AlertDAL(factory).Add(alert);
            factory.Get().SaveChanges();
            Assert.True(alert.Id > 0);

            // A second factory means a new context, so the values are read from the database and
            // not from the first context's cache.
            var read = new AlertDAL(new DatabaseFactory<EinvoinceEntities>(connection)).GetById(alert.Id);
            Assert.Equal("0101234567", read.TaxCode);
            Assert.Equal(new DateTime(2024, 2, 3), read.to);
            Assert.Equal(1, read.ShowUser);
        }

        [Fact]
        public void SequenceGivesConsecutiveValues()
        {
            using (var db = new EinvoinceEntities(TestDb.Create()))
            {
                // Two draws from InvoiceCode differ by exactly one. DocumentCode counts separately
                // and starts at 1 in a fresh database.
                long first = db.Database.SqlQuery<long>("select next value for InvoiceCode").FirstOrDefault();
                long second = db.Database.SqlQuery<long>("select next value for InvoiceCode").FirstOrDefault();
                Assert.Equal(first + 1, second);
                Assert.Equal(1, db.Database.SqlQuery<long>("select next value for DocumentCode").FirstOrDefault());
            }
        }
    }
}
