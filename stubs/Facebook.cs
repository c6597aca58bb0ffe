/*
 * Stand-in for the Facebook SDK (a sign-in and Graph service, not rebuilt). It signs in the
 * account the host or a test gives it and answers the Graph queries the game makes from that
 * account. Callbacks are queued and delivered by a hidden runner's Update on a later frame, as
 * the SDK's arrive later; a login takes effect only when its callback arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        POST
    }

    public interface IResult
    {
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }
    }

    public class FacebookResult : IResult
    {
        private string error;
        private IDictionary<string, object> resultDictionary;

        public FacebookResult(string error, IDictionary<string, object> resultDictionary)
        {
            this.error = error;
            this.resultDictionary = resultDictionary;
        }

        public string Error
        {
            get { return error; }
        }

        public IDictionary<string, object> ResultDictionary
        {
            get { return resultDictionary; }
        }
    }

    /* The stand-in's own small model of a signed-in person, given by the host or a test. */
    public class FacebookAccount
    {
        public string id;
        public string firstName;
        public string pictureUrl;
        public int score;
        public List<FacebookAccount> friends = new List<FacebookAccount>();
    }

    public static class FB
    {
        private const string NoInternetError = "No internet connection";
        private const string NotLoggedInError = "Not logged in";

        private static FacebookAccount account;
        private static FacebookRunner runner;

        public static FacebookAccount Account
        {
            get { return account; }
            set { account = value; }
        }

        /// <summary>
        /// Always returns a fixed id in this stub. The real SDK returns the app id set in the
        /// project's Facebook settings.
        /// </summary>
        public static string AppId
        {
            get { return "000000000000000"; }
        }

        public static bool IsInitialized
        {
            get { return runner != null; }
        }

        public static bool IsLoggedIn
        {
            get { return runner != null && runner.LoggedIn; }
        }

        public static void Init(Action onInitComplete)
        {
            GameObject runnerObject = new GameObject("FacebookRunner");
            runner = runnerObject.AddComponent<FacebookRunner>();
            runner.Enqueue(onInitComplete);
        }

        /// <summary>
        /// Does nothing in this stub. The real SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp()
        {
        }

        /// <summary>
        /// The permissions are ignored here, unlike the real SDK, which asks the user to grant
        /// them.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<IResult> callback)
        {
            LogIn(callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, Action<IResult> callback)
        {
            LogIn(callback);
        }

        /// <summary>
        /// Answered at once from the local account instead of being sent to the Graph API. The
        /// callback still arrives on a later frame through the runner.
        /// </summary>
        public static void API(string query, HttpMethod method, Action<IResult> callback = null)
        {
            IResult result = Answer(query, method);
            runner.Enqueue(() =>
            {
                if (callback != null)
                {
                    callback(result);
                }
            });
        }

        private static void LogIn(Action<IResult> callback)
        {
            bool reachable = Application.internetReachability != NetworkReachability.NotReachable;
            if (!reachable || account == null)
            {
                IResult failed = new FacebookResult(NoInternetError, new Dictionary<string, object>());
                runner.Enqueue(() =>
                {
                    if (callback != null)
                    {
                        callback(failed);
                    }
                });
                return;
            }

            IResult succeeded = new FacebookResult(null, new Dictionary<string, object>());
            FacebookRunner loginRunner = runner;
            runner.Enqueue(() =>
            {
                loginRunner.LoggedIn = true;
                if (callback != null)
                {
                    callback(succeeded);
                }
            });
        }

        private static IResult Answer(string query, HttpMethod method)
        {
            if (!IsLoggedIn || account == null)
            {
                return new FacebookResult(NotLoggedInError, new Dictionary<string, object>());
            }

            if (method == HttpMethod.GET && (query == "/me" || query.StartsWith("/me?")))
            {
                return new FacebookResult(null, MeAnswer());
            }

            if (method == HttpMethod.GET && query == "/" + AppId + "/scores")
            {
                return new FacebookResult(null, ScoresAnswer());
            }

            string scorePrefix = "/me/scores?score=";
            int posted;
            if (method == HttpMethod.POST && query.StartsWith(scorePrefix)
                && int.TryParse(query.Substring(scorePrefix.Length), out posted))
            {
                account.score = posted;
                Dictionary<string, object> answer = new Dictionary<string, object>();
                answer["success"] = true;
                return new FacebookResult(null, answer);
            }

            return new FacebookResult("Unknown query: " + query, new Dictionary<string, object>());
        }

        private static Dictionary<string, object> MeAnswer()
        {
            Dictionary<string, object> me = PersonAnswer(account);
            List<object> friendList = new List<object>();
            foreach (FacebookAccount friend in account.friends)
            {
                friendList.Add(PersonAnswer(friend));
            }

            Dictionary<string, object> friends = new Dictionary<string, object>();
            friends["data"] = friendList;
            me["friends"] = friends;
            return me;
        }

        private static Dictionary<string, object> PersonAnswer(FacebookAccount person)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["url"] = person.pictureUrl;
            Dictionary<string, object> picture = new Dictionary<string, object>();
            picture["data"] = data;

            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["id"] = person.id;
            answer["first_name"] = person.firstName;
            answer["picture"] = picture;
            return answer;
        }

        private static Dictionary<string, object> ScoresAnswer()
        {
            List<object> rows = new List<object>();
            rows.Add(ScoreRow(account));
            foreach (FacebookAccount friend in account.friends)
            {
                rows.Add(ScoreRow(friend));
            }

            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["data"] = rows;
            return answer;
        }

        private static Dictionary<string, object> ScoreRow(FacebookAccount person)
        {
            Dictionary<string, object> user = new Dictionary<string, object>();
            user["id"] = person.id;
            user["name"] = person.firstName;

            Dictionary<string, object> row = new Dictionary<string, object>();
            row["score"] = person.score;
            row["user"] = user;
            return row;
        }
    }

    /* The hidden object FB.Init creates: its Update delivers the callbacks queued before this frame. */
    public class FacebookRunner : MonoBehaviour
    {
        private bool loggedIn;
        private List<Action> queued = new List<Action>();

        internal bool LoggedIn
        {
            get { return loggedIn; }
            set { loggedIn = value; }
        }

        internal void Enqueue(Action callback)
        {
            queued.Add(callback);
        }

        private void Update()
        {
            List<Action> due = queued;
            queued = new List<Action>();
            foreach (Action callback in due)
            {
                if (callback != null)
                {
                    callback();
                }
            }
        }
    }
}
