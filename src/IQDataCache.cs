/*
 * Interface requiring two parameterless void methods, Save and Loading.
 */
using UnityEngine;

public interface IQDataCache
{
    void Save();

    void Loading();
}
