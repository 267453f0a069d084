namespace BattleSystem.Selnevex
{
    public class RegisterCode
    {
    }

    public class SpriteCode
    {
    }

    public class StatusCode
    {
    }

    public class ActionCode
    {
    }

    public class AssaultCutinCode
    {
    }

    public class SpecialCode
    {
    }

    public class ScriptCode
    {
    }

    public class ResultCode
    {
    }

    public class FieldCode
    {
    }
}
