/*
 * Checks the online levels menu against a levels server that runs locally and stores its files in
 * a fresh temp folder. The server's first URL is put in http_proxy, so the component's requests
 * reach it. Online() loads the Menu scene and wires an uploadLevel component by hand to a row
 * prefab and to canvas children. Publish writes a level file into the data folder and uploads it,
 * and Names reads back the name text of each row. The tests then run frames and compare the rows
 * shown, the publish counter, the stored files, downloads and the offline state.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : GameTest
{
    /// <summary>
    /// A new GUID folder each run means the server's store starts empty for this class.
    /// </summary>
    static readonly string server = Path.Combine(Path.GetTempPath(), "car-builder-server", Guid.NewGuid().ToString("N"));

    static OnlineTests()
    {
        // A static constructor runs once before the class is first used, so every test shares one
        // server and all levels published by earlier tests.
        Environment.SetEnvironmentVariable("http_proxy", LevelsServer.Server.Start(0, server).Urls.First());
    }

    // The menu as the start loads it, with the online levels' list.
    static uploadLevel Online()
    {
        // Resets the static counter before the scene loads, so each menu built here starts from
        // zero.
        CreateLevel.levelCount = 0;
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        // One frame lets the loaded scene's objects exist before Canvas is looked up.
        Host.Frame();
        var canvas = GameObject.Find("Canvas");
        var online = new GameObject("Online").AddComponent<uploadLevel>();
        // Both tables share one row prefab: an id child, a rating with five stars that each hold
        // an inactive "on" child, and Text children named name, author, pcount and date.
        online.levelPrefab = online.levelAuthorPrefab = Host.Prefab(() =>
        {
            var row = new GameObject("Row");
            Child(row, "id").AddComponent<Id>();
            var rating = Child(row, "rating");
            for (int i = 0; i < 5; i++) Child(Child(rating, "star"), "on", false);
            foreach (string text in new[] { "name", "author", "pcount", "date" }) Add<Text>(row, text);
            return row;
        });
        online.levelsTable = Child(canvas, "Levels").transform;
        online.levelsAuthorTable = Child(canvas, "Mine").transform;
        online.scrollbar = Add<Scrollbar>(canvas, "Scroll");
        online.loading = online.authorLoading = Child(canvas, "Loading");
        online.publishCount = Add<Text>(canvas, "Published");
        online.internetError = Child(canvas, "Error", false);
        online.internetErrorAuthor = Child(canvas, "AuthorError", false);
        online.searchName = Add<InputField>(canvas, "Name");
        online.searchAuthor = Add<InputField>(canvas, "Author");
        online.createLevel = CreateLevel.instance;
        new GameObject("Table").AddComponent<Table_loader>();
        return online;
    }

    /// <summary>
    /// The random eight-character name keeps levels unique on the shared server. The file's content
    /// is its own name, which the download test reads back.
    /// </summary>
    string Publish(uploadLevel online, string author, out string id)
    {
        string name = "L" + Guid.NewGuid().ToString("N").Substring(0, 8);
        File.WriteAllText(Path.Combine(data, name + ".level"), name);
        id = online.Upload(name + ".level", author);
        return name;
    }

    /// <summary>
    /// Rows come back in child order, so the asserts check both content and order.
    /// </summary>
    static string[] Names(Transform table) { return table.Cast<Transform>().Select(r => r.Find("name").GetComponent<Text>().text).ToArray(); }

    [Fact]
    public void BrowseListsTheNewestLevelsAndTheAuthorsOwn()
    {
        // A fresh author makes sure the author table holds only this test's two levels.
        string author = Guid.NewGuid().ToString("N");
        var online = Online();
        string a = Publish(online, author, out _), b = Publish(online, author, out _);
        PlayerPrefs.SetString("login", author);
        // Rebuilding after the login is stored lets the new menu pick it up on start. With
        // showCount 1 the main table holds one row per page, newest first.
        online = Online();
        online.showCount = 1;
        Host.RunFrames(5);
        Assert.Equal(new[] { b }, Names(online.levelsTable));
        Assert.Equal(new[] { a, b }, Names(online.levelsAuthorTable));
        Assert.Equal("已发布 2/5", online.publishCount.text);
        // Scrolling and then loading more appends the next page, which gives b then a. The author
        // table instead lists both levels oldest first.
        online.scrollbar.value = 0.1f;
        online.DynamicLoading();
        Host.RunFrames(5);
        Assert.Equal(new[] { b, a }, Names(online.levelsTable));
        // After an author refresh, loading again must not repeat b beyond the first two rows.
        online.AuthorRefresh();
        online.DynamicLoading();
        Host.RunFrames(5);
        Assert.DoesNotContain(b, Names(online.levelsTable).Skip(2));
        // A plain refresh drops back to a single page.
        online.Refresh();
        Host.RunFrames(5);
        Assert.Equal(new[] { b }, Names(online.levelsTable));
    }

    [Fact]
    public void SearchByNameAndByAuthorThenCancel()
    {
        string author = Guid.NewGuid().ToString("N");
        var online = Online();
        string name = Publish(online, author, out _);
        // Extra frames let the first listing finish before the search replaces it.
        Host.RunFrames(15);
        // Searching with the lowercased name must still match.
        online.searchName.text = name.ToLower();
        online.Searches(0);
        Host.RunFrames(5);
        Assert.Equal(new[] { name }, Names(online.levelsTable));
        online.searchAuthor.text = author;
        online.Searches(1);
        Host.RunFrames(5);
        Assert.Equal(new[] { name }, Names(online.levelsTable));
        // Cancelling the name search clears the field and lists again, newest first.
        online.CancelSearch(0);
        Host.RunFrames(15);
        Assert.Equal("", online.searchName.text);
        Assert.Equal(name, Names(online.levelsTable)[0]);
    }

    [Fact]
    public void PublishCountsAndSendsTheLevelAndItsFiles()
    {
        // Starting the stored count at 1 means the one upload below must raise it to 2.
        PlayerPrefs.SetInt("publishCount", 1);
        var online = Online();
        string name = Publish(online, "ann", out string id);
        File.WriteAllText(Path.Combine(data, name + ".miss"), "missions");
        // Uploading the mission file under the same level name returns the level's existing id.
        // The server stores it as id + "]" + file name.
        Assert.Equal(id, online.Upload(name + ".miss", "ann"));
        Assert.Equal(2, PlayerPrefs.GetInt("publishCount"));
        Assert.Equal("已发布 2/5", online.publishCount.text);
        Assert.Equal("missions", File.ReadAllText(Path.Combine(server, id + "]" + name + ".miss")));
        // A path that climbs out of the data folder is rejected with ArgumentException.
        Assert.Throws<ArgumentException>(() => online.Upload("../outside.miss", "ann"));
    }

    [Fact]
    public void DownloadSavesTheLevelIntoTheDataFolder()
    {
        var online = Online();
        string name = Publish(online, "ann", out string id);
        // Loading by the server file name saves the download into the data folder under that same
        // name.
        online.gameObject.SendMessage("Load", id + "]" + name + ".level");
        Assert.Equal(name, File.ReadAllText(Path.Combine(data, id + "]" + name + ".level")));
    }

    [Fact]
    public void WithoutNetworkTheErrorShowsAndNothingIsAsked()
    {
        // With the network marked unreachable, both error objects show and rows stays null, so no
        // listing was built.
        Host.SetReachability(NetworkReachability.NotReachable);
        PlayerPrefs.SetString("login", "ann");
        var online = Online();
        Host.RunFrames(5);
        Assert.True(online.internetError.activeSelf && online.internetErrorAuthor.activeSelf);
        Assert.Null(online.rows);
    }
}
