/*
 * Runs a delegate, optionally with two bound arguments, on a new thread that starts only when
 * StartThread is called; WaitForComplete, run as a coroutine, yields each frame until the delegate
 * has returned.
 */
using UnityEngine;
using System.Threading;
using System.Collections;

public class ThreadedAction {
    private bool _isDone;
    private Thread _thread;

    public ThreadedAction(System.Action action) {
        _thread = new Thread(() => {
            if(action != null) {
                action();
            }
            // Set even for a null action, so waiting still ends once the thread has started.
            _isDone = true;
        });
    }

    // action with 2 parameters
    public ThreadedAction(System.Action<int, int> action, int _var1, int _var2) {
        _thread = new Thread(() => {
            if (action != null) {
                action(_var1, _var2);
            }
            _isDone = true;
        });
    }

    // action with 2 parameters
    public ThreadedAction(System.Action<Collider, int> action, Collider _var1, int _var2) {
        _thread = new Thread(() => {
            if (action != null) {
                action(_var1, _var2);
            }
            _isDone = true;
        });
    }

    public void StartThread() {
        _thread.Start();
    }

    public IEnumerator WaitForComplete() {
        while(!_isDone) {
            yield return null;
        }
    }
}
