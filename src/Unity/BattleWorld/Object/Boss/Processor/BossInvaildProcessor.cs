/*
 * An empty boss state: Begin, Update and End do nothing, and it can always be interrupted.
 */
using UnityEngine;
using PelbeLor.Library;

public class BossInvaildProcessor: IStateProcessor {

    public BossInvaildProcessor(Boss boss) {
    }

    public void Begin() {
    }
    public void Update(float dt) {
    }
    public void End() {
    }
    public bool IsInterruptable() {
        return true;
    }
}
