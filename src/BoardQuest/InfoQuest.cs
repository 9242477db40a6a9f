namespace BoardQuest
{
    /// <summary>
    /// What a quest row hands on: Action is called when its quest is claimed or when Go is pressed.
    /// </summary>
    public class InfoQuest
    {
        public delegate void Action();
    }
}
