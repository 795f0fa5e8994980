/*
 * Test class whose Test method is empty and checks nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnTest;

public class TestSecretData
{
    public void Test()
    {
    }
}
