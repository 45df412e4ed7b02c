/*
 * Keeps one user id per device. Generate builds the single instance, and the constructor reads the
 * id from the PlayerPrefs key "UserId". If that is empty, it queries Parse for DevelopmentVersion
 * objects in the background. The reply sets the id to "Test" when one of them has this app's
 * bundleVersion, otherwise to a new GUID, and marks the id unsaved so that SaveIdIfNeeded stores
 * it.
 */
using Parse;
using System;
using System.Collections.Generic;
using UnityEngine;

public class User
{
    private User(string id)
    {
        this.id = id;
        // Marked saved before the lookup, so SaveIdIfNeeded writes nothing until the query's
        // callback has produced a new id; until then Id is empty.
        idSaved = true;
        fetchUserId();
    }

    public string Id { get { return id; } }

    public void SaveIdIfNeeded()
    {
        if(!idSaved)
        {
            PlayerPrefs.SetString("UserId", id);
            PlayerPrefs.Save();
        }
    }

    private void fetchUserId()
    {
        string fetchedId = PlayerPrefs.GetString("UserId", string.Empty);
        id = fetchedId;
        if(string.IsNullOrEmpty(fetchedId))
        {   
            generateUserId();
        }
        Debug.Log(fetchedId + " saved");
    }

    void generateUserId()
    {
        ParseQuery<ParseObject> query = ParseObject.GetQuery("DevelopmentVersion");
        query.FindAsync().ContinueWith(task =>
        {
            IEnumerable<ParseObject> versions = null;
            try
            {
                versions = task.Result;
            } catch (Exception) { versions = null; }

           id = versions != null && currentVersionIsOnDevelopment(versions) ?
                                                                                                    "Test" : Guid.NewGuid().ToString();
            idSaved = false;
        });
    }

    bool currentVersionIsOnDevelopment(IEnumerable<ParseObject> versionsInDevelopment)
    {
        foreach(ParseObject version in versionsInDevelopment)
        {
            if(version.Get<string>("bundleVersion") == AppEventHandler.bundleVersion)
            {
                return true;
            }
        }
        return false;
    }

    static User currentUser = null;
    string id;
    bool idSaved;

    public static User Generate()
    {
        if(currentUser == null)
        {
            currentUser = new User(string.Empty);
        }
        return currentUser;
    }
}
