// Stand-in for the deltaDNA SDK (DeltaDNA.DDNA, GameEvent, Engagement): events are kept and logged, engagements answered with what the host set.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DeltaDNA
{
    public class DDNA
    {
        public static DDNA Instance { get; private set; } = new DDNA();

        public string ClientVersion { get; set; }
        public bool HasStarted { get; private set; }
        public readonly List<GameEvent> RecordedEvents = new List<GameEvent>();
        readonly Dictionary<string, Dictionary<string, object>> m_Responses = new Dictionary<string, Dictionary<string, object>>();

        public void StartSDK(string envKey, string collectURL, string engageURL)
        {
            HasStarted = true;
            Debug.LogFormat("[DDNA] StartSDK env={0} collect={1} engage={2} version={3}", envKey, collectURL, engageURL, ClientVersion);
        }

        public void RecordEvent(GameEvent gameEvent)
        {
            if (!HasStarted) { Debug.LogWarning("[DDNA] RecordEvent before StartSDK: " + gameEvent.Name); return; }
            RecordedEvents.Add(gameEvent);
            Debug.Log("[DDNA] " + gameEvent);
        }

        /// <summary>Answers at once with the host's response for the decision point, or an empty one.</summary>
        public void RequestEngagement(Engagement engagement, Action<Dictionary<string, object>> callback)
        {
            if (!HasStarted) { Debug.LogWarning("[DDNA] RequestEngagement before StartSDK: " + engagement.DecisionPoint); return; }
            Dictionary<string, object> response;
            m_Responses.TryGetValue(engagement.DecisionPoint, out response);
            callback(response != null ? new Dictionary<string, object>(response) : new Dictionary<string, object>());
        }

        /// <summary>Host only (not SDK API): the response RequestEngagement gives for this decision point.</summary>
        public void SetEngagementResponse(string decisionPoint, Dictionary<string, object> response)
        {
            m_Responses[decisionPoint] = response;
        }

        /// <summary>Host only (not SDK API): a fresh, unstarted SDK.</summary>
        public static void HostReset()
        {
            Instance = new DDNA();
        }
    }

    public class GameEvent
    {
        public string Name { get; private set; }
        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();

        public GameEvent(string name) { Name = name; }
        public GameEvent AddParam(string key, object value) { Parameters[key] = value; return this; }
        public override string ToString() { return Name + " " + MiniJSON.Json.Serialize(Parameters); }
    }

    public class Engagement
    {
        public string DecisionPoint { get; private set; }
        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();

        public Engagement(string decisionPoint) { DecisionPoint = decisionPoint; }
        public Engagement AddParam(string key, object value) { Parameters[key] = value; return this; }
    }
}
