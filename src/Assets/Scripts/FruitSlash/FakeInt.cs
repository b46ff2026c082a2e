// 防内存修改的整数：保存的是 值 ^ 随机key
public class FakeInt
{
    private static System.Random random = new System.Random();

    /// <summary>
    /// key is set once per instance, so GetValue undoes SetValue. For example, with key 3 the value
    /// 5 is stored as 6, and 6 ^ 3 gives 5.
    /// </summary>
    private int key;
    private int hidden;

    public FakeInt() : this(0)
    {
    }

    public FakeInt(int value)
    {
        // Next(1, int.MaxValue) never returns 0.
        key = random.Next(1, int.MaxValue);
        SetValue(value);
    }

    public int GetValue()
    {
        return hidden ^ key;
    }

    public void SetValue(int value)
    {
        hidden = value ^ key;
    }

    public void Add(int value)
    {
        SetValue(GetValue() + value);
    }

    // 保留最大值
    public void SetMax(int value)
    {
        if (value > GetValue())
        {
            SetValue(value);
        }
    }

    public string GetString()
    {
        return GetValue().ToString();
    }
}
