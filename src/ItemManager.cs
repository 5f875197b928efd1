using BF;

public static class ItemManager {
    public const int HINT = 1;

    public static void ItemUse(int id) {
        if (id == HINT)
            BF_DataManager.Instance.playerData._hintsNum++;
    }
}
