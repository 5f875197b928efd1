public enum Menu { Depth0_home, Depth1_level, Depth2_stage, Depth3_game }

public class PopUp_Manager : Singleton<PopUp_Manager> {
    public Menu _menu;

    public void Go_Depth0_HomeBtn() {
        _menu = Menu.Depth0_home;
    }
}
