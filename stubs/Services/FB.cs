// Stand-in for the Facebook sign-in service, which is not rebuilt: the signed-in player's friends,
// each with a name and scores (score, application id), answered as JSON from the list that a run
// or a test sets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public static class FB
{
    public class Friend
    {
        public string name;
        /// <summary>Application id and score, one entry a game the friend has a score in.</summary>
        public List<KeyValuePair<string, int>> scores = new List<KeyValuePair<string, int>>();
    }

    public static readonly List<Friend> friends = new List<Friend>();

    /// <summary>Answers "me/friends" with the friends and their scores.</summary>
    public static void API(string query, Action<string> callback)
    {
        var data = friends.Select(friend => new Dictionary<string, object>
        {
            ["name"] = friend.name,
            ["scores"] = friend.scores.Count == 0 ? null : new
            {
                data = friend.scores.Select(s => new { score = s.Value, application = new { id = s.Key } }).ToArray()
            },
        });
        callback(JsonSerializer.Serialize(new { data = data.ToArray() }));
    }
}
