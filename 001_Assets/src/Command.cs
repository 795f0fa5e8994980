/*
 * Pairs an opcode with its Packet; both are set by the constructor and can only be read
 * afterwards.
 */
using UnityEngine;
class Command
{
    short opcode;
    Packet pack;

    public Command(short opcode, Packet pack)
    {
        this.opcode = opcode;
        this.pack = pack;
    }

    public short Opcode { get { return opcode; } }
    public Packet Pack { get { return pack; } }
}
