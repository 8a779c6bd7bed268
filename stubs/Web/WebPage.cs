// Stand-in for the web page that embeds the game (a sign-in service, not rebuilt): it receives
// Application.ExternalCall and answers the game's profile requests on the next frame by
// SendMessage to the object and method the call names. Its cookies come from the setting
// WEBPAGE_COOKIES ("TEGid=..; authid=..; authpass=.."); empty means not logged in. The browser sends
// them with the game's WWW requests.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebPage : MonoBehaviour
{
    public string Cookies;
    public readonly List<string> Calls = new List<string>();
    private readonly List<string[]> m_answers = new List<string[]>();

    private void Awake()
    {
        if (Cookies == null) Cookies = Environment.GetEnvironmentVariable("WEBPAGE_COOKIES") ?? "";
        DontDestroyOnLoad(gameObject);
        Host.ExternalCall = OnExternalCall;
        WWW.s_pageCookies = () => this != null ? Cookies : null;
    }

    private string Cookie(string name)
    {
        foreach (string part in Cookies.Split(';'))
        {
            string[] pair = part.Trim().Split(new[] { '=' }, 2);
            if (pair.Length == 2 && pair[0] == name && pair[1].Length > 0) return pair[1];
        }
        return null;
    }

    private bool LoggedIn { get { return Cookie("TEGid") != null && Cookie("authid") != null && Cookie("authpass") != null; } }

    private void OnExternalCall(string function, object[] args)
    {
        Calls.Add(function + "(" + string.Join(", ", args) + ")");
        if (function != "UnityRequest") return;
        string request = (string)args[0], answer;
        if (request == "isLoggedIn") answer = LoggedIn ? "LOGGED" : "LOG_FAILED";
        else if (request == "checkAuthorization") answer = LoggedIn ? "AUTHORIZED" : "AUTHORIZED_FAILED";
        else if (request == "readCookie") answer = Cookie((string)args[3]) == null ? "" : args[3] + "=" + Cookie((string)args[3]);
        else return;
        m_answers.Add(new[] { (string)args[1], (string)args[2], answer });
    }

    private void Update()
    {
        string[][] answers = m_answers.ToArray();
        m_answers.Clear();
        foreach (string[] answer in answers)
        {
            GameObject target = GameObject.Find(answer[0]);
            if (target != null) target.SendMessage(answer[1], answer[2]);
        }
    }
}
