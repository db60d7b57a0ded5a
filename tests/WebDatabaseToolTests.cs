using Xunit;
using static WebHostFixture;

/// <summary>Configurator's database tool through the started web program, on its own tables wt_dbtool*.</summary>
[Collection("web")]
public class WebDatabaseToolTests
{
    readonly WebHostFixture web;
    public WebDatabaseToolTests(WebHostFixture web) => this.web = web;

    [Fact]
    public async Task TablesFieldsAndRecordsAreCreatedChangedQueriedAndDeleted()
    {
        var c = web.NewClient();
        Sql("DROP TABLE IF EXISTS wt_dbtool, wt_dbtool2, wt_dbtool3");
        (string, string) db = ("databaseName", "inverteredge_v4_1_0"), t = ("tableName", "wt_dbtool");
        Task<string> P(string action, params (string, string)[] f) => Post(c, "Configurator/" + action, f.Prepend(db).ToArray());
        Assert.Contains("\"capacitor_v2_0\"]", await Post(c, "Configurator/loadDatabaseTable", ("sysLan", "1")));
        Assert.Equal("修改成功！", await P("insertTableApp", ("newTableName", "wt_dbtool"), ("dataFields",
            "[{\"fieldName\":\"id\",\"dataType\":\"INT\",\"PK\":\"true\",\"NN\":\"true\"},{\"fieldName\":\"name\",\"dataType\":\"VARCHAR(20)\",\"PK\":\"false\",\"NN\":\"false\"}]")));
        Assert.Equal("添加字段成功！", await P("insertFieldApp", t, ("newFieldName", "val"), ("fieldPosition", "name"), ("fieldDatatype", "INT"), ("fieldNN", "false")));
        Assert.Equal("修改字段成功！", await P("modifyFieldApp", t, ("originalFieldName", "val"), ("newFieldName", "value"), ("fieldDatatype", "VARCHAR(10)"), ("fieldNN", "false")));
        Assert.Equal("添加记录成功！", await P("insertRecordApp", t, ("recordInputs", "[\"1\",\"a\",\"x\"]")));
        Assert.Equal("添加记录成功！", await P("insertRecordApp", t, ("recordInputs", "[\"2\",\"b\",\"y\"]")));
        Assert.Equal("修改记录成功！", await P("modifyRecordApp", t, ("recordID", "2"), ("recordInputs", "[\"bb\"]"), ("fieldInputs", "[\"name\"]")));
        Assert.Equal("{\"titles\":[\"id\",\"name\",\"value\"],\"rows\":[[\"2\",\"bb\",\"y\"]]}", await P("queryRecordsApp", t, ("recordID", "2")));
        Assert.Equal("{\"titles\":[\"id\",\"name\",\"value\"],\"rows\":[[\"1\",\"a\",\"x\"],[\"2\",\"bb\",\"y\"]]}", await P("queryRecordsInRange", t, ("idOP", "1"), ("idED", "2")));
        Assert.Equal("{\"titles\":[\"id\",\"name\",\"value\"],\"rows\":[[\"2\",\"bb\",\"y\"],[\"1\",\"a\",\"x\"]]}", await P("loadRecords", t, ("sysLan", "1")));
        Assert.Equal("删除记录成功！", await P("deleteRecordApp", t, ("recordID", "1")));
        Assert.Equal("删除记录失败：0", await P("deleteRecordApp", t, ("recordID", "1")));
        Assert.Equal("{\"titles\":[\"id\",\"name\",\"value\"],\"rows\":\"no data\"}", await P("queryRecordsApp", t, ("recordID", "1")));
        Assert.Equal("删除字段成功！", await P("deleteFieldApp", t, ("originalFieldName", "value")));
        Assert.Equal("复制成功！", await P("copyTableApp", ("originalTableName", "wt_dbtool"), ("newTableName", "wt_dbtool2")));
        Assert.Equal("修改成功！", await P("modifyTableNameApp", ("originalTableName", "wt_dbtool2"), ("newTableName", "wt_dbtool3")));
        string names = await P("loadTableNames", ("sysLan", "1"));
        Assert.Contains("\"wt_dbtool3\"]", names);
        Assert.DoesNotContain("\"wt_dbtool2\"]", names);
        Assert.Equal("删除成功！", await P("deleteTableApp", ("originalTableName", "wt_dbtool3")));
        Assert.Equal("删除成功！", await P("deleteTableApp", ("originalTableName", "wt_dbtool")));
    }
}
