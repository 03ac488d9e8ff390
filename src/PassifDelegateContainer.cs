/*
 * Lazily created singleton of event hooks: passives subscribe handlers to the OnActive fields,
 * other code raises them through OnActive_Action, and ClearOnNewGame drops every subscriber.
 * Impact hooks share one four-slot effect array that subscribers fill in.
 */
using System;
using UnityEngine;

public class PassifDelegateContainer
{
    private static PassifDelegateContainer instance;
    
    public delegate void OnActive();
    public delegate void OnActive_Impact(Impact_Info _info, TypeEffect[] _tabEffect );
    

    public OnActive OnMove;
    public OnActive OnIdle;
    public OnActive OnJump;
    public OnActive OnDash;
    public OnActive OnFire_Primary;
    public OnActive OnFire_Secondary;
    public OnActive OnRealoading;
    public OnActive OnContactFighting;
    public OnActive On_DMG_Taken_ByPlayer;
    public OnActive On_DMG_Given_ByPlayer;
    public OnActive_Impact OnImpacte;
    public OnActive OnLivingDeath;

    /// <summary>
    /// Shared across impact calls; its size of 4 matches the Array.Clear length in OnActive_Action.
    /// </summary>
    TypeEffect[] bulletEffects;

    private PassifDelegateContainer()
    {
        bulletEffects = new TypeEffect[4];
    }

    public static PassifDelegateContainer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PassifDelegateContainer();
            }

            return instance;
        }
    }
    
    public void OnActive_Action(OnActive _tryCall)
    {
        if ( _tryCall != null )
            _tryCall();
    }

    /// <summary>
    /// Resets the buffer to the enum default, lets each subscriber write into it, and returns that
    /// same array, which the next call overwrites, so callers must read it first.
    /// </summary>
    public TypeEffect[] OnActive_Action(OnActive_Impact _tryCall, Impact_Info _info)
    {
        Array.Clear(bulletEffects, 0, 4);
        if (_tryCall != null)
            _tryCall(_info, bulletEffects);

        return bulletEffects;
    }

    /// <summary>
    /// Without this, handlers subscribed during an earlier run stay attached and fire again; the
    /// instance itself is kept.
    /// </summary>
    public static void ClearOnNewGame()
    {
        if (instance != null)
        {
            instance.OnMove = null;
            instance.OnIdle = null;
            instance.OnJump = null;
            instance.OnDash = null;
            instance.OnFire_Primary = null;
            instance.OnFire_Secondary = null;
            instance.OnRealoading = null;
            instance.OnContactFighting = null;
            instance.On_DMG_Taken_ByPlayer = null;
            instance.On_DMG_Given_ByPlayer = null;
            instance.OnImpacte = null;
            instance.OnLivingDeath = null;
        }
    }
}
