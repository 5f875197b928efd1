namespace BF {
    public class LevelInfo {
        public int LevelID;
        public bool islock;
        /// <summary>
        /// The newest unlocked stage; 50 marks the level as fully completed.
        /// </summary>
        public int unLockedStageNum;
        public bool isArcheved;
    }

    public class StageReward {
        public int ID1;
        public int stg;
        public bool Used;
    }

    public class HelpInfo {
        public int level;
        public int stage;
        public bool isUsed;
    }

    /// <summary>
    /// The saved progress. A new player has level 0 open, three hints, a hint reward on five stages
    /// of every level, and the help popup on level 0 stage 0.
    /// </summary>
    public class PlayerData {
        public int _selectlevel;
        public int _selectStage;
        public int _hintsNum = 3;
        public LevelInfo[] _levelInfo = new LevelInfo[10];
        public StageReward[,] _stage_reward = new StageReward[10, 5];
        public HelpInfo[] _helpInfo = { new HelpInfo() };

        public PlayerData() {
            for (int i = 0; i < 10; i++) {
                _levelInfo[i] = new LevelInfo { LevelID = i + 1, islock = i > 0 };
                for (int j = 0; j < 5; j++)
                    _stage_reward[i, j] = new StageReward { ID1 = ItemManager.HINT, stg = j * 10 + 4 };
            }
        }
    }
}
