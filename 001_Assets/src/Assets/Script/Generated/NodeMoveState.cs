 /// <summary>
 /// Marks the begin, end and adjust phases of a node move.
 /// </summary>
 enum NodeMoveState
{
	BEGIN_MOVE = 0,
	END_MOVE = 1,
	ADJUST_MOVE = 2
}
