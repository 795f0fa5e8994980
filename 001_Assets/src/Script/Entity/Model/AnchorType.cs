/*
 * Lists six anchor positions, TopLeft through Right, numbered one to six.
 */
using UnityEngine;

internal enum AnchorType
{
   TopLeft=1,

    TopRight=2,

    Top=3,

    Mid=4,

    Left=5,
    
    Right=6,

}
