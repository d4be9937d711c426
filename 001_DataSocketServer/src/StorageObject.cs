/*
 * Non-generic storage contract: report the template type and return a loading coroutine.
 */
using System.Collections;

public interface StorageObject
{
    System.Type GetTType();
    IEnumerator Init();
}
