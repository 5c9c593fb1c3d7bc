using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The signed-in player's friends: in Start it asks the sign-in service for the friends with their
/// scores, keeps them in friendsGraph, and makes a row for each from the row template.
/// </summary>
public class FacebookWindow : MonoBehaviour
{
    public static FacebookWindow instance { get; private set; }

    [Serializable] public class Friend
    {
        [Serializable] public class Application
        {
            public string id;
        }

        [Serializable] public class Score
        {
            public int score;
            public Application application;
        }

        [Serializable] public class Scores
        {
            public Score[] data;
        }

        public string name;
        public Scores scores;
    }

    [Serializable] public class FriendList
    {
        public Friend[] data;
    }

    public FacebookFriendIndex friendIndexTemplate;
    public List<Friend> friendsGraph = new List<Friend>();
    public List<FacebookFriendIndex> friendIndexList = new List<FacebookFriendIndex>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        FB.API("me/friends?fields=name,scores", LoadFriendsCallback);
    }

    private void LoadFriendsCallback(string result)
    {
        friendsGraph.AddRange(JsonUtility.FromJson<FriendList>(result).data);

        for (int i = 0; i < friendsGraph.Count; i++)
        {
            FacebookFriendIndex row = Instantiate(friendIndexTemplate) as FacebookFriendIndex;
            row.transform.parent = friendIndexTemplate.transform.parent;
            row.userName.text = friendsGraph[i].name;
            friendIndexList.Add(row);
        }
        friendIndexTemplate.gameObject.SetActive(false);
    }
}
