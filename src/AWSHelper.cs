using System;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using UnityEngine;

/// <summary>
/// Uploads the player's stats record to DynamoDB with the identity pool's credentials, reached
/// through AWS.
/// </summary>
public class AWSHelper : MonoBehaviour
{
    public static AWSHelper AWS;

    [SerializeField] private string IdentityPoolId = "ap-southeast-2:identity-pool";
    private DynamoDBContext Context;

    private void Awake()
    {
        AWS = this;
        var credentials = new CognitoAWSCredentials(IdentityPoolId, RegionEndpoint.APSoutheast2);
        var client = new AmazonDynamoDBClient(credentials, RegionEndpoint.APSoutheast2);
        Context = new DynamoDBContextBuilder().WithDynamoDBClient(() => client).Build();
    }

    /// <summary>
    /// Writes DA.Data.Data in the background and logs the outcome.
    /// </summary>
    public void UpdateStats()
    {
        var stats = DataAccess.DA.Data.Data;
        Context.SaveAsync(stats).ContinueWith(t =>
        {
            if (t.IsFaulted)
            {
                Debug.Log(string.Format("Stats upload failed: {0}", t.Exception.GetBaseException().Message));
            }
            else
            {
                Debug.Log(string.Format("Stats uploaded for {0}", stats.PlayerID));
            }
        });
    }
}
