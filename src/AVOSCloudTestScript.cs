/*
 * Draws a debug GUI with two buttons that exercise the LeanCloud backend: one signs up two user
 * accounts with custom fields, the other logs in and then chains a save and a query. Every backend
 * call is asynchronous and handled in a ContinueWith callback, so OnGUI returns at once and
 * results appear later in the console or the label. The msg field is the only state shared between
 * those callbacks and the drawn label.
 */
using UnityEngine;
using System;
using LeanCloud;

public class AVOSCloudTestScript : MonoBehaviour
{
    /// <summary>
    /// Text drawn by the label on each GUI pass; it stays empty until a login's item save succeeds,
    /// then becomes "!".
    /// </summary>
    private string msg = string.Empty;

    void OnGUI()
    {
        GUI.Label(new Rect(270, 150, 200, 80), msg);

        // GUI.Button returns true only on the pass in which it is clicked, so each click issues
        // both sign-ups again.
        if (GUI.Button(new Rect(50, 150, 200, 80), "register"))
        {
            AVUser user = new AVUser();
            user.Username = "abc";
            user.Password = "123";
            user["iosid"] = "123456789123456";
            user["androidid"] = "";
            user["stramid"] = "";
            user["custid"] = "";
            user["score"] = 100;
            user["coins"] = 100;
            ;
            user.SignUpAsync().ContinueWith(t =>
            {
                if (!t.IsFaulted)
                {
                }
            });




            // Reassigning the variable leaves the first request running; neither sign-up is
            // awaited, so they may finish in either order.
            user = new AVUser();
            user.Username = "abc1";
            user.Password = "123";
            user["iosid"] = "123456789123456";
            user["androidid"] = "";
            user["stramid"] = "";
            user["custid"] = "";
            user["score"] = 100;
            user["coins"] = 100; ;
            user.SignUpAsync().ContinueWith(t =>
            {
                if (!t.IsFaulted)
                {
                }
            });


        }

        if (GUI.Button(new Rect(50, 350, 200, 80), "longin"))
        {
            // Logs in as the second account created above; each later step starts only inside the
            // previous step's callback.
            AVUser.LogInAsync("abc1", "123").ContinueWith(t1 =>
            {
                if (t1.IsFaulted || t1.IsCanceled)
                {
                    var message = t1.Exception.Message;
                    print("error: " + message);
                }
                else
                {
                    print("登录成功: " + AVUser.CurrentUser["iosid"] + "coins: " + AVUser.CurrentUser["coins"]);


                    AVObject data = new AVObject("items");

                    // Storing the user's ObjectId on the record is what lets the query below find
                    // it again.
                    data["userid"] = AVUser.CurrentUser.ObjectId;
                    data["itemid"] = "coins";
                    data["name"] = "Coins";
                    data["count"] = 123;

                    data.SaveAsync().ContinueWith(t2 =>
                    {
                        if (!t2.IsFaulted)
                        {
                            msg = "!";
                            // Filters on both itemid and userid, so only this user's coins records
                            // come back; every login click saves another one, so repeated clicks
                            // return several rows.
                            AVQuery<AVObject> query = new AVQuery<AVObject>("items").WhereEqualTo("itemid", "coins").WhereEqualTo("userid", AVUser.CurrentUser.ObjectId);
                            query.FindAsync().ContinueWith(t3 =>
                            {
                                if (!t3.IsFaulted)
                                {
                                    foreach (AVObject item in t3.Result)
                                    {
                                        print("item: " + item["count"]);
                                    }
                                }
                                else
                                {
                                    var message = t3.Exception.Message;
                                    print("error: " + message);
                                }
                            });
                        }
                        else
                        {
                            var message = t2.Exception.Message;
                            print("error: " + message);
                        }
                    });

                    // Runs right after SaveAsync is started, without waiting for the save to
                    // finish.
                    print("user save: " + AVUser.CurrentUser.ObjectId);

                }
            });
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
