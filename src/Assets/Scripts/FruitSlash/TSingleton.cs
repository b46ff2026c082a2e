/*
 * Gives each T one instance that is made lazily: the first Singleton read builds it with
 * Activator.CreateInstance, which allows a non-public constructor, and later reads return that
 * same object.
 */
using System;

// 单例基类：实例在第一次访问时用反射创建（子类的构造函数可以是私有的）
public class TSingleton<T> where T : class
{
    private static T instance;

    public static T Singleton
    {
        get
        {
            if (instance == null)
            {
                instance = (T)Activator.CreateInstance(typeof(T), true);
            }
            return instance;
        }
    }
}
