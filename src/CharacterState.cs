/// <summary>
/// States of CharacterManager. The value indexes CharacterManager.animationName, so APPEAR plays
/// "action" and MOVE plays "walking".
/// </summary>
public enum CharacterState
{
    APPEAR = 0,
    MOVE = 1
}
