using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Utils.DB
{
    /// <summary>
    /// The builder writes the parts' statement shapes in the dialect of the provider.
    /// </summary>
    public class QueryBuilderTests
    {
        private static IQueryBuilder Builder_(DBProviders provider)
        {
            return DBProviderFactory.GetDBProvider(new Tracer(new NullTraceWriter()), new DBInfo("u", "p", "", "127.0.0.1", "db", 0, 0, provider, false, ""));
        }

        [Fact]
        public void SelectWithJoinAndPredicatesInMySql()
        {
            IQueryBuilder b = Builder_(DBProviders.MySql);
            ISelect select = b.Select(
                new IExpression[] { b.ColumnName("users.Name", "UserName"), b.ColumnExpression(b.FuncCount(b.ColumnName("*")), "Cnt") },
                new IFromClause[] { b.FromClause(JoinTypes.Inner, b.TableName("users"), b.TableName("devices"),
                                                 b.ColumnName("users.PK"), b.ColumnName("devices.OwnerNameID")) },
                PredicateUtils.CombinePredicates(b, BinOperators.And,
                    PredicateUtils.CreateEqualsPredicate(b, "devices.Serial", null),
                    null,
                    PredicateUtils.CreateInSetPredicate(b, "users.Name", new[] { "O'Brien", "a\\b" }),
                    b.UnaryPred(UnOperators.Not, b.BinaryPred(BinOperators.In, b.ColumnName("users.PK"),
                        b.Select(new IExpression[] { b.ColumnName("UserPK") }, new IFromClause[] { b.FromClause("blocked") })))),
                new IOrderBy[] { b.OrderBy(b.ColumnIndex(2), SortTypes.Desc) },
                new IExpression[] { b.ColumnName("users.Name") },
                10);

            Assert.Equal("SELECT `users`.`Name` AS `UserName`, COUNT(*) AS `Cnt` FROM `users` INNER JOIN `devices` "
                + "ON `users`.`PK` = `devices`.`OwnerNameID` WHERE (((`devices`.`Serial` IS NULL) AND (`users`.`Name` IN ('O''Brien', 'a\\\\b'))) "
                + "AND (NOT (`users`.`PK` IN (SELECT `UserPK` FROM `blocked`)))) GROUP BY `users`.`Name` ORDER BY 2 DESC LIMIT 10",
                select.ToString());
        }

        [Fact]
        public void InsertFromSelectAndUpdateInSqlServer()
        {
            IQueryBuilder b = Builder_(DBProviders.MSSql);
            IInsertFromSelect insert = b.InsertFromSelect("events_1", new IColumnName[] { b.ColumnName("Id"), b.ColumnName("Host") },
                b.Select(new IExpression[] { b.ColumnName("Id"), b.FuncIf(b.UnaryPred(UnOperators.IsNull, b.ColumnName("Host")), b.Value("n/a"), b.ColumnName("Host")) },
                         new IFromClause[] { b.FromClause("dummy") }, b.BinaryPred(BinOperators.GreaterThan, b.ColumnName("Id"), b.Value(5)), null, null, 3));
            insert.Table = b.TableName("events_2");
            insert.Query.From = new IFromClause[] { b.FromClause("old_events") };
            IUpdateFromValues update = b.UpdateFromValues("computers",
                new IColumnAssignment[] { b.ColumnAssignment("Status", b.Value(2)), b.ColumnAssignment("Seen", b.FuncNow()) },
                PredicateUtils.CreateLikePredicateWithFreeSuffix(b, "Name", "ws]"));

            Assert.Equal("INSERT INTO [events_2] ([Id], [Host]) SELECT TOP 3 [Id], CASE WHEN ([Host] IS NULL) THEN N'n/a' ELSE [Host] END "
                + "FROM [old_events] WHERE ([Id] > 5)", insert.ToString());
            Assert.Equal("UPDATE [computers] SET [Status] = 2, [Seen] = GETDATE() WHERE ([Name] LIKE N'ws]%')", update.ToString());
        }
    }
}
