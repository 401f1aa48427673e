/*
 * Exercises the LiteDB-backed storage services against a real database file, first the generic
 * operations through the game service and then the queries specific to configs, macros, macro
 * actions, mouse texts and mouse functions. Several tests seed soft-deleted records to show which
 * reads filter on IsDeleted and which do not. The other services open on the fixture's same
 * database, so tests also check that each service touches only its own records.
 */
using Alnoto.Storage.Contracts.Configs;
using Alnoto.Storage.Domain.Configs;
using Alnoto.Storage.Domain.Macros;
using Alnoto.Storage.Domain.Mouses;
using Alnoto.Storage.Services.Configs;
using Alnoto.Storage.Services.Macros;
using Alnoto.Storage.Services.Mouses;
using LiteDB;

namespace Alnoto.Tests.Storage;

/// <summary>Each test gets its own LiteDB file in a fresh temp folder, removed afterwards.</summary>
public sealed class StorageServiceTests : IDisposable
{
    /// <summary>
    /// A new Guid per instance keeps folders apart, and xUnit builds a fresh instance for every
    /// test, so no test sees another's data.
    /// </summary>
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "alnoto-storage-" + Guid.NewGuid().ToString("N"));
    private readonly LiteDatabase _db;
    private readonly GameStorageService _games;

    public StorageServiceTests()
    {
        Directory.CreateDirectory(_dir);
        // Opening LiteDatabase on a path creates the file when it does not exist yet.
        _db = new LiteDatabase(Path.Combine(_dir, "settings.db"));
        _games = new GameStorageService(_db);
    }

    public void Dispose()
    {
        // The database is disposed before the folder is deleted so the file is released; deleting
        // a folder holding an open file can fail.
        _db.Dispose();
        Directory.Delete(_dir, true);
    }

    /// <summary>
    /// Returns the id assigned by Create; a game marked deleted is only flagged, so it stays in the
    /// collection.
    /// </summary>
    private Guid AddGame(string name, bool deleted = false) =>
        _games.Create(new Game { Name = name, Path = @"C:\Games\" + name + ".exe", IsDeleted = deleted });

    [Fact]
    public void Create_assigns_an_id_and_Get_reads_the_record_back_or_null_when_missing()
    {
        var id = AddGame("Doom");

        Assert.NotEqual(Guid.Empty, id);
        var game = _games.Get(id);
        Assert.Equal(id, game.Id);
        Assert.Equal("Doom", game.Name);
        Assert.Equal(@"C:\Games\Doom.exe", game.Path);
        // An unknown id yields null rather than an exception.
        Assert.Null(_games.Get(Guid.NewGuid()));
    }

    [Fact]
    public void GetList_and_FirstOrDefault_hide_soft_deleted_records_while_Get_still_returns_them()
    {
        // The first record is soft-deleted so the list reads have something to skip.
        var deletedId = AddGame("Old", deleted: true);
        AddGame("Live");

        Assert.Equal("Live", Assert.Single(_games.GetList()).Name);
        Assert.Equal("Live", _games.FirstOrDefault().Name);
        // Get by id ignores the flag and still returns the soft-deleted record.
        Assert.True(_games.Get(deletedId).IsDeleted);
    }

    [Fact]
    public void Find_and_FindList_return_only_matching_records()
    {
        AddGame("Doom");
        AddGame("Doom II");
        AddGame("Quake");

        Assert.Equal("Quake", _games.Find(g => g.Name == "Quake").Name);
        Assert.Null(_games.Find(g => g.Name == "Hexen"));
        // Names are sorted before comparing, since the test does not rely on the order FindList
        // returns.
        Assert.Equal(new[] { "Doom", "Doom II" },
            _games.FindList(g => g.Name.StartsWith("Doom")).Select(g => g.Name).OrderBy(n => n));
    }

    [Fact]
    public void Exists_tells_whether_any_record_matches()
    {
        AddGame("Doom");

        Assert.True(_games.Exists(g => g.Name == "Doom"));
        Assert.False(_games.Exists(g => g.Name == "Quake"));
    }

    [Fact]
    public void Update_by_entity_id_changes_the_stored_record_and_fails_for_a_missing_id()
    {
        var game = _games.Get(AddGame("Doom"));
        game.Name = "Doom Eternal";

        Assert.True(_games.Update(game));
        Assert.Equal("Doom Eternal", _games.Get(game.Id).Name);
        // An entity whose Id is not stored makes Update return false, and the single remaining
        // record shows it was not inserted instead.
        Assert.False(_games.Update(new Game { Id = Guid.NewGuid(), Name = "Ghost" }));
        Assert.Single(_games.GetList());
    }

    [Fact]
    public void Update_by_explicit_id_replaces_that_record_and_fails_for_a_missing_id()
    {
        var id = AddGame("Doom");

        // The replacement carries no Id of its own; the explicit id decides which record changes.
        Assert.True(_games.Update(id, new Game { Name = "Quake" }));
        Assert.Equal("Quake", _games.Get(id).Name);
        Assert.False(_games.Update(Guid.NewGuid(), new Game { Name = "Ghost" }));
        Assert.Single(_games.GetList());
    }

    [Fact]
    public void Delete_by_id_removes_the_record_outright_and_reports_a_missing_id()
    {
        var id = AddGame("Doom");

        Assert.True(_games.Delete(id));
        // Unlike the soft-delete flag, Delete removes the record, so Get by id returns null
        // afterwards.
        Assert.Null(_games.Get(id));
        Assert.False(_games.Delete(id));
    }

    [Fact]
    public void Delete_by_predicate_removes_only_matches_and_returns_their_count()
    {
        AddGame("Doom");
        AddGame("Doom II");
        AddGame("Quake");

        // The result counts removed records: two for the names starting with "Doom", none for a
        // name that is not stored.
        Assert.Equal(2, _games.Delete(g => g.Name.StartsWith("Doom")));
        Assert.Equal("Quake", Assert.Single(_games.GetList()).Name);
        Assert.Equal(0, _games.Delete(g => g.Name == "Hexen"));
    }

    [Fact]
    public void Remove_deletes_the_record_and_reports_a_missing_id()
    {
        var id = AddGame("Doom");

        Assert.True(_games.Remove(id));
        Assert.Null(_games.Get(id));
        Assert.False(_games.Remove(id));
    }

    [Fact]
    public void Clear_empties_only_its_own_entity_type_and_returns_the_count()
    {
        var configs = new ConfigStorageService(_db);
        configs.Create(new Config { ConfigName = "Default" });
        AddGame("Doom");
        AddGame("Old", deleted: true);

        // The count of 2 includes the soft-deleted game, so Clear ignores the flag.
        Assert.Equal(2, _games.Clear());
        // FindList with an always-true predicate is used because GetList would hide a surviving
        // soft-deleted record.
        Assert.Empty(_games.FindList(g => true));
        // The config stored in the same database survives, so Clear is limited to its own entity
        // type.
        Assert.Single(configs.GetList());
    }

    [Fact]
    public void GetConfigs_returns_live_configs_of_the_given_kind_and_model_only()
    {
        var configs = new ConfigStorageService(_db);
        configs.Create(new Config { ConfigName = "Wanted", ConfigKind = ConfigKind.Mouse, DeviceModel = "M1" });
        configs.Create(new Config { ConfigName = "Deleted", ConfigKind = ConfigKind.Mouse, DeviceModel = "M1", IsDeleted = true });
        configs.Create(new Config { ConfigName = "OtherKind", ConfigKind = ConfigKind.Keyboard, DeviceModel = "M1" });
        configs.Create(new Config { ConfigName = "OtherModel", ConfigKind = ConfigKind.Mouse, DeviceModel = "M2" });

        // Each of the other three configs differs from the query in exactly one respect: deleted,
        // kind or model.
        Assert.Equal("Wanted", Assert.Single(configs.GetConfigs(ConfigKind.Mouse, "M1")).ConfigName);
        // A kind with no configs gives an empty list, not null.
        Assert.Empty(configs.GetConfigs(ConfigKind.Gamepad, "M1"));
    }

    [Fact]
    public void Macro_and_MacroAction_GetList_return_the_records_of_one_owner_including_soft_deleted()
    {
        var macros = new MacroStorageService(_db);
        var actions = new MacroActionStorageService(_db);
        var configId = Guid.NewGuid();
        var macroId = macros.Create(new Macro { ConfigId = configId, MacroName = "Combo" });
        macros.Create(new Macro { ConfigId = configId, MacroName = "Gone", IsDeleted = true });
        macros.Create(new Macro { ConfigId = Guid.NewGuid(), MacroName = "Other" });
        actions.Create(new MacroAction { MacroId = macroId, KeyCode = 65 });
        actions.Create(new MacroAction { MacroId = Guid.NewGuid(), KeyCode = 66 });

        // Unlike GetList on games, these owner-filtered lists include the soft-deleted macro,
        // while the other config's macro is left out.
        Assert.Equal(new[] { "Combo", "Gone" }, macros.GetList(configId).Select(m => m.MacroName).OrderBy(n => n));
        Assert.Equal(65, Assert.Single(actions.GetList(macroId)).KeyCode);
        Assert.Empty(actions.GetList(Guid.NewGuid()));
    }

    [Fact]
    public void MouseText_GetList_returns_the_texts_of_one_config_only()
    {
        var texts = new MouseTextStorageService(_db);
        var configId = Guid.NewGuid();
        texts.Create(new MouseText { ConfigId = configId, Title = "Hello" });
        texts.Create(new MouseText { ConfigId = Guid.NewGuid(), Title = "Other" });

        Assert.Equal("Hello", Assert.Single(texts.GetList(configId)).Title);
        Assert.Empty(texts.GetList(Guid.NewGuid()));
    }

    [Fact]
    public void GetMouseFunc_matches_device_function_type_and_button_together()
    {
        var funcs = new MouseFuncStorageService(_db);
        funcs.Create(new MouseFunc { DeviceId = "dev", FuncType = 1, MouseButton = 2, Data = "copy" });
        funcs.Create(new MouseFunc { DeviceId = "dev", FuncType = 1, MouseButton = 3, Data = "paste" });

        Assert.Equal("copy", funcs.GetMouseFunc("dev", 1, 2).Data);
        // Changing only the function type or only the device id misses, so all three fields must
        // match.
        Assert.Null(funcs.GetMouseFunc("dev", 2, 2));
        Assert.Null(funcs.GetMouseFunc("other", 1, 2));
    }

    [Fact]
    public void Change_inserts_a_new_mouse_func_then_updates_its_data_in_place()
    {
        var funcs = new MouseFuncStorageService(_db);

        funcs.Change(new MouseFunc { DeviceId = "dev", FuncType = 1, MouseButton = 2, Data = "copy" });
        var created = funcs.GetMouseFunc("dev", 1, 2);
        // The second call carries no Id yet reaches the stored record, matched on the same device,
        // function type and button.
        funcs.Change(new MouseFunc { DeviceId = "dev", FuncType = 1, MouseButton = 2, Data = "paste" });

        Assert.NotEqual(Guid.Empty, created.Id);
        var stored = Assert.Single(funcs.GetList());
        // A single record still holding the first call's Id shows that the second call updated
        // rather than inserted.
        Assert.Equal(created.Id, stored.Id);
        Assert.Equal("paste", stored.Data);
    }
}
