/// <summary>
/// Тип действия, разблокировавший персонажа
/// </summary>
public enum ActionType
{
    /// <summary>
    /// Values follow declaration order from 0; inserting a member shifts all later ones.
    /// </summary>
    Hand,
    Clothes,
    Paint,
    Weapon,
    GameSlice,
    GameJump,
    GameSpace,
}
