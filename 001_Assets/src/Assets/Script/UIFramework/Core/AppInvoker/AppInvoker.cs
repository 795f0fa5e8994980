/*
 * Forwards the opcode and arguments to App.RPC; without it, the call is dropped.
 */
using UnityEngine;

class AppInvoker
{
    public static void CallServer(short opcode,params object[] args)
    {
        if (App.RPC != null)
        {
            App.RPC.CallServer(opcode, args);
        }
    }
}
