namespace game
{
    // one stage of a level object: its price, income, workers and work time
    [System.Serializable]
    public class Stage
    {
        public string StageName;
        public StageNeed Need;
        public StageIncom Incom;
        public StageNeedWorker[] Workers;
        public bool danger;
        public bool not_press;
        public bool isPapallelWorks;
        public float WorkTime;
        public Interaction interaction;
    }
}
