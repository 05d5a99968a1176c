/// <summary>
/// The battle tables: skills, drops and barriers. The instance is made, and its tables loaded from
/// Resources/Data, the first time it is asked for; myInit loads them again.
/// </summary>
public class Database
{
    private static Database mInstance;

    public static Database instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new Database();
                mInstance.myInit();
            }
            return mInstance;
        }
    }

    public SkillDB skillDB;
    public DropDB dropDB;
    public BarrierDB barrierDB;

    public void myInit()
    {
        skillDB = new SkillDB();
        dropDB = new DropDB();
        barrierDB = new BarrierDB();
    }
}
