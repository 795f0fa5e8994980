/*
 * Integration check: Main asserts that every config table has finished loading, and PostMain does
 * nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnTest;

public class TestMain
{
    public void Main()
    {
        Assert.IsTrue(ConfFact.AllLoaded);
    }

    public void PostMain()
    {

    }
}
