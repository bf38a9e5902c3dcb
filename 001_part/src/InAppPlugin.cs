using UnityEngine;
using System.Collections;
using System;

public class InAppPlugin : MonoBehaviour
{
    
    // Debug purposes
    private string dID;
    private string welcome;
    // the url to connect to for databases
    public string urlToConnectTo;

    private bool oldUser;
    private bool needToUpdate;
    private bool sending;
    // number of monies
    private int numMonies;
    // num rupees 10
    private int numrupees10;
    // num rupees 5
    private int numrupees5;
    public string publicLicenseKey = "YOUR_PUBLIC_LICENSE_KEY";

    void OnGUI()
    {
       

    }

    // Use this for initialization
    void Start()
    {
        // Set before userAuth starts, since every request sends it.
        dID = GetDeviceID();
        StartCoroutine(userAuth());
    }

    void addItem(string itemID, int num)
    {
       

    }

    void useItem(string itemID, int num)
    {

    }

    IEnumerator userAuth()
    {
        // The existence check must finish before deciding to add the user, and the monies are read
        // only after that, once the device is known to the server.
        yield return StartCoroutine(userExists());
        if (!oldUser)
            yield return StartCoroutine(addUserToDB());
        retrieveUserData();
    }

 

    // add the user to the game portion of the databse
    IEnumerator addUserToDB()
    {
        // write it to the GAME portion of the DB as OUR device id
        WWWForm form = new WWWForm();
        form.AddField("method", "addUserToDB");
        form.AddField("dID", dID);
        // create the new www request and then start waiting
        WWW fromURL = new WWW(urlToConnectTo, form);

        // wait until done
        yield return fromURL;

        fromURL.Dispose();
    }

    IEnumerator userExists()
    {
        // check the GAME portion of the DB for OUR device id
        WWWForm form = new WWWForm();
        form.AddField("method", "existsInDB");
        form.AddField("dID", dID);
        // create the new www request and then start waiting
        WWW fromURL = new WWW(urlToConnectTo, form);

        // wait until done
        yield return fromURL;
        // Only an exact "true" marks an old user; an error or any other answer leaves oldUser
        // false, so the user is added.
        if (fromURL.text.Equals("true"))
        {
            oldUser = true;
        }
        fromURL.Dispose();
    }



    // Update is called once per frame
    void Update()
    {
        updateRemoteDB();

    }

    void retrieveUserData()
    {
        StartCoroutine(remote_getMonies());
    }

    IEnumerator remote_getMonies()
    {
        

        // read it from the GAME portion of the DB by OUR device id
        WWWForm form = new WWWForm();
        Debug.Log("The Device ID is: " + dID);
        form.AddField("method", "getNumItem");
        form.AddField("dID", dID);
        form.AddField("item", "Monies");

        // create the new www request and then start waiting
        WWW fromURL = new WWW(urlToConnectTo, form);

        // wait until done
        yield return fromURL;


        // set the number of monies; a failed request or an answer that is no number leaves them as they were
        int monies;
        if (int.TryParse(fromURL.text, out monies))
            numMonies = monies;
        fromURL.Dispose();

    }

    void updateRemoteDB()
    {
        // one send at a time; after a failure the rupees still wait and are sent again
        if (!sending && PlayerPrefs.GetInt("numRupeesToSend", 0) > 0)
            StartCoroutine(sendRupees());
    }

    IEnumerator sendRupees()
    {
        // Set before the first yield, so the next frame's Update already sees a send in progress.
        sending = true;
        // The count is read once, when the send starts, and the server receives that whole total
        // as the quantity.
        yield return StartCoroutine(remoteDBNeedsUpdate(PlayerPrefs.GetInt("numRupeesToSend", 0)));
        sending = false;
    }

    IEnumerator remoteDBNeedsUpdate(int num)
    {
        Debug.Log("Trying to update");
        WWWForm form = new WWWForm();
        form.AddField("method", "updateQuantity");
        form.AddField("dID", dID);
        form.AddField("quantity", num);

        // create the new www request and then start waiting
        WWW fromURL = new WWW(urlToConnectTo, form);

        // wait until done
        yield return fromURL;

        // Only an exact "true" clears the pending count; any other answer keeps it for the next
        // frame.
        if (fromURL.text.Equals("true"))
        {
            // set the number of rupees back to 0
            PlayerPrefs.SetInt("numRupeesToSend", 0);
            // The monies are read again after a successful update.
            retrieveUserData();
            needToUpdate = false;
        }
        else
        {
            needToUpdate = true;
        }
        fromURL.Dispose();
    }

    String GetDeviceID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    void OnDestroy()
    {
       
    }
}
