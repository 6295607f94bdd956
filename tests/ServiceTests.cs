/*
 * Tests for services and odd parts: the DynamoDB stats record written at sign-in, the home screen
 * bats, the editor's pause key, collectables disappearing, and the internet check. The DynamoDB
 * test prepares the PlayerStats table itself, then polls it until the game's upload shows up.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Xunit;

public class ServiceTests : PlayTest
{
    [Fact]
    public void SignInWritesTheStatsRecordToDynamoDB()
    {
        using var client = new AmazonDynamoDBClient(RegionEndpoint.APSoutheast2);
        try
        {
            // Creates the table if needed; ResourceInUseException means it already exists, which
            // is fine.
            client.CreateTableAsync(new CreateTableRequest
            {
                TableName = "PlayerStats",
                KeySchema = new List<KeySchemaElement> { new KeySchemaElement("PlayerID", KeyType.HASH) },
                AttributeDefinitions = new List<AttributeDefinition> { new AttributeDefinition("PlayerID", ScalarAttributeType.S) },
                BillingMode = BillingMode.PAY_PER_REQUEST
            }).GetAwaiter().GetResult();
        }
        catch (ResourceInUseException)
        {
        }
        var key = new Dictionary<string, AttributeValue> { ["PlayerID"] = new AttributeValue(Environment.UserName) };
        // Deleting the record first means only this boot's upload can satisfy the check.
        client.DeleteItemAsync("PlayerStats", key).GetAwaiter().GetResult();

        Boot(1);
        // Sign-in uses the operating system user name for both the player ID and the account name.
        Assert.Equal(Environment.UserName, Data.Data.PlayerID);
        Assert.Equal(Environment.UserName, Data.Data.AcountName);

        Dictionary<string, AttributeValue> item = null;
        var uploaded = "Stats uploaded for " + Environment.UserName;
        // Polls up to 50 times, 100 ms apart, which is about five seconds, until the record exists
        // and the upload has been logged.
        for (var i = 0; i < 50 && (item == null || item.Count == 0 || !Logged(uploaded)); i++)
        {
            Thread.Sleep(100);
            item = client.GetItemAsync("PlayerStats", key).GetAwaiter().GetResult().Item;
        }
        Assert.Equal(Environment.UserName, item["AcountName"].S);
        // DynamoDB returns numbers as strings, so one game played reads as "1".
        Assert.Equal("1", item["GamesPlayed"].N);
        Assert.True(Logged(uploaded));
    }

    [Fact]
    public void HomeScreenBatsFlyOnTap()
    {
        ToMenu();
        Do("tap HomeScreen.SpawnBats");

        Assert.True(Shown(UnityEngine.Object.FindObjectOfType<HomeScreen>(), "BatParticleEffect"));
        Assert.True(AudioManager.AM.BatSwarm.isPlaying);
    }

    [Fact]
    public void SpacePausesTheEditorOncePerPress()
    {
        Boot(1);
        Do("key Space");

        // One press must give exactly one Debug.Break, not one on each frame.
        Assert.Single(Logs.FindAll(l => l == "Debug.Break"));
    }

    /// <summary>
    /// Candy from the tutorial game (0 games played) stays after Dissapear, while candy in later
    /// games is removed.
    /// </summary>
    [Theory]
    [InlineData(0, "RedCandy", false)]
    [InlineData(1, Candies, true)]
    public void CollectablesDisappearExceptTutorialItems(int gamesPlayed, string names, bool gone)
    {
        Boot(gamesPlayed);
        Do("wait 3");
        var name = WaitFor(names);
        Host.Find(name).GetComponent<Collectable>().Dissapear();
        Do("wait 0.1");

        Assert.Equal(gone, Host.Find(name) == null);
    }

    [Fact]
    public void MenuChecksInternetReachability()
    {
        Boot(1);

        var status = ((InternetReachabilityVerifier)Field(MainMenu.Menu, "Connection")).status;
        // By the time the boot ends, the check must have left PendingVerification and logged its
        // result.
        Assert.NotEqual(InternetReachabilityVerifier.Status.PendingVerification, status);
        Assert.True(Logged("Internet reachability: " + status));
    }
}
