using System;
using UnityEngine;

[Serializable]
public class BaseAiState
{
    //Core variables
    public AiState Type;//type of state that would satisfy some of the requirements of one of the given states
    public float EnterStateTime;//used for animation purposes mostly to determine entering delay
    public float ExitStateTime;//used for animation purposes mostly to determine exit delay
    public float StayState;//time spend in this state
    public AiState NextState;//what Ai State to select should current state spent defined amount of time
}
