/*
 * Drives one battle character. It loads the model, runs the character's state machine each frame
 * and moves it along straight timed paths. It acts on the opponent that BattleManager.GetOther
 * returns: launching, hitting, knocking away, damaging or freezing it. When the opponent's
 * CurState string is "BlockState", it slides the opponent back and rewards the block instead.
 * Skills come in turn order, from equipped slot groups for the player or from a fixed list for
 * enemies, and EqupeSkill starts a new attack id that the buff bookkeeping measures against. Buffs
 * are kept one per type with an attack-id, round or untimed window; SetUpUsedBuff pushes started
 * ones into CBuffer and ClearUsedBuff retires expired ones.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
/// <summary>
/// Guarantees a CStatus on the same GameObject, which Awake fetches and subscribes to without a
/// null check.
/// </summary>
[RequireComponent(typeof(CStatus))]
public class CControler : MonoBehaviour {
    [Header("角色模型")]
    public Transform CharModel;

    public Toward toward;

    [Header("武功序列")]
    public Dictionary<int,EquipGroup> playerEquipGroup = new Dictionary<int, EquipGroup>();
    /// <summary>
    /// Turn cursor shared by the player path (GetCurEquipGroup, getCurChallengeSkillGroupIndex) and
    /// the enemy path (GetCurEnemySkill); ResetRoundSkill sets it to -1 so the next player call
    /// lands on slot 0.
    /// </summary>
    public int currentRoundSkill;
    public List<EnemyData.EnemySkill> enemySkills = new List<EnemyData.EnemySkill>();
    /// <summary>
    /// Index into curSkill.skillStepList for multi-step skills; EqupeSkill sets it to 0 and
    /// NextSkillStep advances it.
    /// </summary>
    int curSkillStep;
    public Animator animator;
    CFSM characterFSM;
    public Rigidbody rigi;
    CStatus cStatus;
    public Transform rootBone;
    /// <summary>
    /// Rewritten every Update from the FSM's current state's ToString, or "Null" when there is
    /// none; the combat methods below compare it with literals such as "BlockState".
    /// </summary>
    public string CurState = "";

    public void LoadModel(string modelPath)
    {
        // A path Resources cannot load gives null, which the overload below ignores, leaving the
        // previous model references in place.
        GameObject model = Resources.Load<GameObject>(modelPath);
        LoadModel(model);
    }

    public void LoadModel(GameObject temp)
    {
        if (temp != null)
        {
            // The copy is parented to this transform at local zero, and animator, first skinned
            // mesh and root bone are all read from it; the model needs at least one child, because
            // its first child becomes rootBone, which effects follow and SetAnimateMotion reads.
            CharModel = Instantiate(temp, this.transform).transform;
            CharModel.localPosition = Vector3.zero;
            animator = CharModel.GetComponent<Animator>();
            smr = CharModel.GetComponentInChildren<SkinnedMeshRenderer>();
            rootBone = CharModel.GetChild(0);
        }
    }

    /// <summary>
    /// Any value other than Left maps to Left, so Right and Left swap.
    /// </summary>
    public static Toward OppositeToward(Toward tw)
    {
        switch(tw)
        {
            case Toward.Left:
                return Toward.Right;
            default:
                return Toward.Left;
        }
    }

    public Vector3 CForward
    {
        get {
            // Facing Left gives Vector3.back and every other value Vector3.forward, so characters
            // face along the z axis; SetToward mirrors the same choice through localScale.z.
            switch (toward)
            {
                default:
                    return Vector3.forward;
                case Toward.Left:
                    return Vector3.back;
            }
        }
    }

    public void ResetRoundSkill()
    {
        // -1 so that the pre-increment in GetCurEquipGroup yields slot 0 on the next call.
        currentRoundSkill = -1;
    }
    /// <summary>
    /// 角色初始化之后 再调用，设置衍生数值
    /// </summary>
    public void InitPlayerStatus(List<EquipGroup> eqs)
    {
        // Recomputes skill health, then refreshes power, both on the CStatus cached in Awake.
        cStatus.CalculateSkillHealth();
        cStatus.RefreshPower();
    }
    public void DoRefreshStatusPower()
    {
        cStatus.OnChangeSkill();
    }
    public bool GetSkillUsed(string identity)
    {
        // Returns false for every identity.
        return false;
    }
    public void AddSkill(int slot, UI_Skill ui_Skill)
    {
        // The new EquipGroup takes the UI skill's level and the group GameManager returns for its
        // groupType.
        var skillGroup = MonoSinglton<GameManager>.Instance.GetSkillGroup(ui_Skill.groupType);
        EquipGroup temp = new EquipGroup(ui_Skill.Level,skillGroup);
        // An occupied slot keeps its existing group and the new one is dropped, but OnChangeSkill
        // still runs below.
        if (!playerEquipGroup.ContainsKey(slot))
        {
            playerEquipGroup.Add(slot, temp);
        }
        this.Status.OnChangeSkill();
    }
    public void RemoveSkill(int slot)
    {
        // Status is told of a change only when a group was actually removed; a missing slot is a
        // no-op.
        if (playerEquipGroup.ContainsKey(slot))
        {
            var _eq = playerEquipGroup[slot];
            playerEquipGroup.Remove(slot);
            this.Status.OnChangeSkill();
        }
    }

    public EquipGroup GetCurEquipGroup()
    {
        // slotCount is the last valid slot index, one less than the UI's SlotCount. With SlotCount
        // 4 the cursor goes -1→0, 1, 2, 3; after 3 it is reset to -1 and incremented back to 0, so
        // the player cycles through slots 0 to 3 without end.
        int slotCount = MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>(typeof(UI_Main).Name).ui_Equipement.SlotCount - 1;
        if (currentRoundSkill >= slotCount)
        {
            currentRoundSkill = -1;
        }
        currentRoundSkill++;
        // An empty slot returns null, so callers must handle a turn with no group.
        if (playerEquipGroup.ContainsKey(currentRoundSkill))
        {
            return playerEquipGroup[currentRoundSkill];
        }
        else
        {
            return null;
        }
    }
    public int getCurChallengeSkillGroupIndex()
    {
        // Only while UI_ChallengeMode is the top UI is the turn's group index read from its
        // skillIndexForGroup; in any other UI, or when the cursor runs past that array, 0 is
        // returned.
        if (MonoSinglton<UIMgr>.Instance.TopUI is UI_ChallengeMode)
        {
            int[] skillIndexForGroup = MonoSinglton<UIMgr>.Instance.FindUI<UI_ChallengeMode>(typeof(UI_ChallengeMode).Name).skillIndexForGroup;
            if (currentRoundSkill >= skillIndexForGroup.Length)
            {
                return 0;
            }
            return skillIndexForGroup[currentRoundSkill];
        }
        else
        {
            return 0;
        }
    }

    public void InitEnemyStatus(List<EnemyData.EnemySkill> enemySkills)
    {
        // The list is stored by reference, so later changes by the caller show up in
        // GetCurEnemySkill.
        this.enemySkills = enemySkills;
        cStatus.InitEnemyStatus();

    }
    public EnemyData.EnemySkill GetCurEnemySkill()
    {
        // The index is taken before incrementing, so with three skills and the cursor at 0 the
        // calls return skills 0, 1, 2, 0 and so on, while the cursor itself keeps growing.
        int index = currentRoundSkill % enemySkills.Count;

        currentRoundSkill++;
        return enemySkills[index];
    }
    public SkillData curSkill { get; private set; }
    public int curAttackUid { get; private set; }
    public void EqupeSkill(SkillData skillData)
    {
        // Starting a skill resets its step to 0 and bumps curAttackUid, so each equipped skill
        // counts as a new attack for the AttackUid buff windows.
        curSkill = skillData;
        curSkillStep = 0;
        curAttackUid++;
    }

    /// <summary>
    /// At most one entry per buff type: a newer buff of the same type replaces the old one and its
    /// window.
    /// </summary>
    Dictionary<CBuffType, UsedBuff> usedBuffList = new Dictionary<CBuffType, UsedBuff>();

    /// <summary>
    /// A pending buff and the window it applies in: AttackUid windows are checked against the
    /// attack id, Round windows against the round, and Time entries have no window and are never
    /// expired by ClearUsedBuff.
    /// </summary>
    public class UsedBuff
    {
        public enum EffectType
        {
            Time,
            AttackUid,
            Round,
        }
        public EffectType effectType;
        public BuffData buffData;
        public int starAttackUid;
        public int endAttackUid;
        public int startRound;
        public int endRound;

        public UsedBuff(BuffData buffData, int curAttackUid, int round,CControler controler)
        {
            if (buffData.buffType == CBuffType.tiebi|| buffData.buffType == CBuffType.pofang|| buffData.buffType==CBuffType.shuairuo)
            {
                // tiebi, pofang and shuairuo start next round and last buffParams[1] rounds,
                // truncated to int, plus any equipment enhancement. For round 2 with buffParams[1]
                // = 3 and no CEquipment, start is 3 and end is 6: SetUpUsedBuff applies them from
                // round 3, and ClearUsedBuff drops them once called with round 6 or later.
                this.startRound = round + 1;
                int roundAdd = controler.cEquipment != null ? controler.cEquipment.GetBuffRoundEnhance(buffData.buffType):0;
                this.endRound = round + (int)(buffData.buffParams[1]) + 1 + roundAdd;
                this.effectType = EffectType.Round;
            }
            else if (buffData.buffType == CBuffType.xuli)
            {
                // xuli starts on the next attack and lasts through the one after; half the
                // equipment enhancement, rounded down by integer division, extends it, so at
                // attack id 5 with enhancement 3 the window is 6 to 8.
                this.starAttackUid = curAttackUid + 1;
                this.endAttackUid = curAttackUid + 2+ (controler.cEquipment==null?0: controler.cEquipment.GetBuffRoundEnhance(CBuffType.xuli)/2);
                this.effectType = EffectType.AttackUid;
            }
            else if (buffData.buffType == CBuffType.qianghua)
            {
                // qianghua starts on the next attack and ends buffParams[1] attacks later: at id 5
                // with buffParams[1] = 2 the window is 6 to 8.
                this.starAttackUid = curAttackUid + 1;
                this.endAttackUid = curAttackUid + 1 + (int)(buffData.buffParams[1]);
                this.effectType = EffectType.AttackUid;
            }
            else if (buffData.buffType == CBuffType.du)
            {
                // du gets no start or end, so it is applied on every SetUpUsedBuff call and only
                // ClearAllBuff or ClearSpecialBuff removes it.
                this.effectType = EffectType.Time;
                
            }
            else
            {
                // Every other type is live on the current attack and expires at the next: start is
                // the id, end is id + 1.
                this.starAttackUid = curAttackUid;
                this.endAttackUid = curAttackUid + 1;
                this.effectType = EffectType.AttackUid;
            }
            this.buffData = buffData;
        }
    }

    public void AddUsedBuff(List<BuffData> buffDatas, int attackUid, int round)
    {
        foreach (var bd in buffDatas)
        {
            // Null entries are skipped; each other window is fixed from the attackUid and round
            // passed at the moment it is added.
            if (bd.buffType == CBuffType.Null)
            {
                continue;
            }
            UsedBuff _usedBuff = new UsedBuff(bd, attackUid, round,this);
            if (!usedBuffList.ContainsKey(bd.buffType))
            {
                usedBuffList.Add(bd.buffType, _usedBuff);
            }
            else
            {
                usedBuffList[bd.buffType] = _usedBuff;
            }
        }
    }

    public void SetUpUsedBuff(int attackUid, int round, int filter=int.MaxValue)
    {
        // paidu and qiangqusan act once: the first one found in dictionary order is applied at
        // once and removed, and the loop breaks before any change so the dictionary is never
        // modified while being enumerated.
        UsedBuff paidu_qiangqusan = null;
        foreach (var kv in usedBuffList)
        {
            if (kv.Value.buffData.buffType == CBuffType.paidu||kv.Value.buffData.buffType==CBuffType.qiangqusan)
            {
                paidu_qiangqusan = kv.Value;
                break;
            }
        }
        if (paidu_qiangqusan != null)
        {
            var other = MonoSinglton<BattleManager>.Instance.GetOther(isPlayer);
            // The extra effect shows only when the opponent holds shuairuo, pofang or du in its
            // own pending list; the buff itself is applied either way.
            if (other.ContainSpecialBuff(CBuffType.shuairuo)|| other.ContainSpecialBuff(CBuffType.pofang)|| other.ContainSpecialBuff(CBuffType.du))
            {
                BuffHelper.ShowPaiDuEffect(this);
            }
            RealAddBuff(paidu_qiangqusan.buffData);
            // Removing it from usedBuffList before the loop below keeps it from being applied a
            // second time in this call.
            ClearSpecialBuff(paidu_qiangqusan.buffData.buffType);
        }
        // Each remaining entry whose window has started and whose type passes
        // Utils.ContainBuffType against filter is pushed to CBuffer; end bounds are not checked
        // here, so expired entries keep being applied until ClearUsedBuff removes them.
        foreach (var kv in usedBuffList)
        {
            UsedBuff _buff = kv.Value;
            if (_buff.effectType == UsedBuff.EffectType.AttackUid)
            {
                if (attackUid >= _buff.starAttackUid)
                {
                    int buffTypeFilter = filter;
                    if (Utils.ContainBuffType(_buff.buffData.buffType, buffTypeFilter))
                    {
                        RealAddBuff(_buff.buffData);
                    }
                }
            }
            else if (_buff.effectType == UsedBuff.EffectType.Round)
            {
                if (round >= _buff.startRound)
                {
                    int buffTypeFilter = filter;
                    if (Utils.ContainBuffType(_buff.buffData.buffType, buffTypeFilter))
                    {
                        RealAddBuff(_buff.buffData);
                    }
                }
            }
            else
            {
                // Time entries have no start bound and are applied on every call that passes the
                // filter.
                int buffTypeFilter = filter;
                if (Utils.ContainBuffType(_buff.buffData.buffType, buffTypeFilter))
                {
                    RealAddBuff(_buff.buffData);
                }
            }
        }
    }

    public void ClearAllBuff()
    {
        // Resets both the pending list and the buffs already applied in CBuffer, along with their
        // icons and the xuli effect.
        usedBuffList.Clear();
        cBuffer.ClearAllBuff();
        BuffHelper.ClearAllBuffIcon(this);
        BuffHelper.HideXuliEffect(this);
    }
    /// <summary>
    /// Looked up with GetComponent on every access and may be null, which RealAddBuff and
    /// ReadRemoveBuff check before acting.
    /// </summary>
    public CBuffer cBuffer => this.transform.GetComponent<CBuffer>();
    void RealAddBuff(BuffData buffData)
    {
        if (cBuffer != null)
        {
            // typeFilter is int.MaxValue minus the filter Utils builds from du, baoji, xixue,
            // huifu, lianji, shixue, tiebi and pofang, and goes to ShowBuffText with the buff
            // type.
            int typeFilter = int.MaxValue - Utils.GetBuffTypeFilter(CBuffType.du,CBuffType.baoji,CBuffType.xixue,CBuffType.huifu,CBuffType.lianji,CBuffType.shixue, CBuffType.tiebi,CBuffType.pofang);
            // shuairuo's text is shown over the opponent, but the buff itself still goes into this
            // character's CBuffer.
            if (buffData.buffType == CBuffType.shuairuo)
            {
                BuffHelper.ShowBuffText(buffData.buffType, typeFilter, MonoSinglton<BattleManager>.Instance.GetOther(isPlayer));
            }
            else
            {
                BuffHelper.ShowBuffText(buffData.buffType, typeFilter, this);
            }
            cBuffer.AddBuff(buffData.buffType, buffData.buffParams);
            BuffHelper.AddBuffIcon(buffData.buffType, this);
        }
    }

    /// <summary>
    /// Counterpart of RealAddBuff: removes the buff from CBuffer and its icon, and for xuli also
    /// hides the charge effect.
    /// </summary>
    void ReadRemoveBuff(CBuffType buffType)
    {
        if (cBuffer != null)
        {
            cBuffer.RemoveBuff(buffType);
            BuffHelper.RemoveBuffIcon(buffType, this);
            if (buffType == CBuffType.xuli)
            {
                BuffHelper.HideXuliEffect(this);
            }
        }
    }
    public bool ContainSpecialBuff(CBuffType cBuffType)
    {
        // Checks the pending list only, not what CBuffer currently holds.
        if (usedBuffList.ContainsKey(cBuffType))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public void ClearSpecialBuff(CBuffType cBuffType)
    {
        // Removes both the pending entry and the applied buff; an absent type is a no-op.
        if (usedBuffList.ContainsKey(cBuffType))
        {
            usedBuffList.Remove(cBuffType);
            ReadRemoveBuff(cBuffType);
        }
    }

    public void ClearUsedBuff(int attackUid, int round)
    {
        // Expired types are collected first and removed after the loop, because removing from a
        // Dictionary while enumerating it throws. Time entries are never collected.
        List<CBuffType> clearList = new List<CBuffType>();
        foreach (var kv in usedBuffList)
        {
            UsedBuff _buff = kv.Value;
            if (_buff.effectType == UsedBuff.EffectType.AttackUid)
            {
                // An AttackUid entry ends once attackUid reaches endAttackUid: a default buff
                // added at id 5 (end 6) is cleared on the call with id 6.
                if (attackUid >= _buff.endAttackUid)
                {
                    clearList.Add(_buff.buffData.buffType);
                }
            }
            else if (_buff.effectType == UsedBuff.EffectType.Round)
            {
                if (round >= _buff.endRound)
                {
                    clearList.Add(_buff.buffData.buffType);
                }
            }
        }
        foreach (var cb in clearList)
        {
            ReadRemoveBuff(cb);
            usedBuffList.Remove(cb);
        }
    }

    public CType cType { get; private set; }
    public bool isPlayer
    {
        get {
            // Derived from cType on every read, so only CType.Player counts; every GetOther call
            // here passes this value to find the opponent.
            return CType.Player == cType;
        }
    }
    public void SetCType(CType cType)
    {
        this.cType = cType;
    }

    void SpellFSM()
    {
        // This controller becomes the FSM's custom data and StateSpell registers the states;
        // characterFSM stays null until Awake runs this.
        characterFSM = new CFSM();
        characterFSM.SetCustomData(this);
        StateSpell.SpellAllState(characterFSM);
    }

    public void ForceStateEnd()
    {
        if (characterFSM.CurState != null)
        {
            CAnimaState state = characterFSM.CurState as CAnimaState;
            state.ForceEnd();
        }
    }

    public CStatus Status=> cStatus;
    float rawAnimaSpeed = 1.0F;
    /// <summary>
    /// 将本角色播放的动画切换到指定的动画
    /// </summary>
    /// <param name="animaName">要播放的动画名字</param>
    /// <param name="fade">过渡时间</param>
    public void CrossFade(string animaName, float fade,float speed=1f)
    {
        // While paused the requested speed is stored for Resume instead of applied, so the new
        // animation is selected but stays still.
        if (isPause)
        {
            rawAnimaSpeed = speed;
        }
        else
        {
            animator.speed = speed;
        }
        animator.CrossFade(animaName, fade);
    }

    public void SetAnimateMotion(string CrossAnima = "")
    {
        // Moves this transform to the root bone's world z, keeping x and y, before a zero-length
        // crossfade to CrossAnima.
        this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, rootBone.position.z);
        animator.CrossFade(CrossAnima, 0);
    }

    public bool isMoving { get; private set; }
    public void MoveTo(Vector3 postion,float time= 0.01f)
    {
        // A move in progress is never replaced: the new target is ignored until the move ends or
        // StopMove runs.
        if (isMoving)
        {
            return;
        }
        if (postion != moveTargetPos)
        {
            moveTargetPos = postion;
        }
        isMoving = true;
        moveTimer = 0;
        moveTime = time;
        // Interpolation starts from the current position; time is in scaled seconds, since DoMove
        // adds Time.deltaTime.
        originalPos = this.transform.position;
    }

    Vector3 originalPos;
    Vector3 moveTargetPos;
    float moveTime;
    float moveTimer;
    public void StopMove()
    {
        isMoving = false;
        moveTimer = 0;
    }
    public SkinnedMeshRenderer smr;
    void DoMove()
    {
        // Skipped while frozen or paused, so the move timer stops too and picks up where it left
        // off.
        if (isFreeze||isPause)
        {
            return;
        }
        if (isMoving)
        {
            moveTimer += Time.deltaTime;

            // Linear: with moveTime 0.5 and moveTimer 0.25 the character is halfway; once
            // moveTimer passes moveTime it snaps onto the target and the move ends. The default
            // 0.01 s reaches the target within a frame or two.
            if (moveTimer <= moveTime)
            {
                this.transform.position = Vector3.Lerp(originalPos, moveTargetPos, moveTimer / moveTime);
            }
            else
            {
                this.isMoving = false;
                this.transform.position = moveTargetPos;
            }
        }
    }

    Vector3 FreezePosition;
    Vector3 rigiVel;
    /// <summary>
    /// The constraints FreeTime restores after a freeze: x position and rotation locked.
    /// </summary>
    RigidbodyConstraints rigidbodyConstraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
    float _lastFreezeTime;
    float curFreezeTime;
    public void SetAlpha(float alpha)
    {

    }
    public bool QuickGetup { get; private set; }
    public void SwitchState<T>() where T : FSMState
    {
        characterFSM.SwitchState<T>();

    }
    public void SwitchState(string stateName)
    {
        characterFSM.SwitchState(System.Type.GetType(stateName));
    }

    public SkillData FindSkillData(string identity)
    {
        return MonoSinglton<GameConfigMgr>.Instance.FindSkillData(identity);
    }
    public void OnDagame(double damage)
    {
        cStatus.GetDamage(damage);
    }

    public void OnDead()
    {
        MonoSinglton<TimerManager>.Instance.ApplyTimer(.2f, ForceEnterDead,false);
        MonoSinglton<BattleManager>.Instance.OnCharacterDead(this);
    }
    void ForceEnterDead()
    {
        if (CurState == "IdleState" || CurState == "ToghterMoveState" || CurState == "MoveState" || CurState == "RunSatte" || CurState == "BlockState")
        {
            this.SwitchState<DeadState>();
        }
    }
    public bool isFreeze { get; private set; }
    public void FreezeTime(float freezeTime)
    {

        // A second call while frozen adds to the duration measured from the first start, so 0.25
        // then 0.25 ends 0.5 real seconds after the first call.
        if (isFreeze)
        {
            curFreezeTime += freezeTime;
            return;
        }
        this.isFreeze = true;
        FreezePosition = transform.position;
        rigiVel = rigi.velocity;
        // Time.timeScale is global, so every scaled timer and physics step slows to 0.3 until any
        // character's FreeTime sets it back to 1.
        Time.timeScale = 0.3f;
        curFreezeTime = freezeTime;
        // Update compares against Time.realtimeSinceStartup, which the lowered timeScale does not
        // slow.
        _lastFreezeTime = Time.realtimeSinceStartup;
    }
    public void FreeTime()
    {
        // Animator speed returns to 1 rather than to its value before the freeze; constraints and
        // the saved velocity are restored.
        this.animator.speed = 1f;
        this.isFreeze = false;
        rigi.constraints = rigidbodyConstraints;
        rigi.velocity = rigiVel;
        Time.timeScale = 1f;
    }

    void FreezeMove()
    {
        if (isFreeze)
        {
            // Called from LateUpdate, so after every Update this frame the character is pinned at
            // the frozen position with all axes and rotation locked.
            this.transform.position = FreezePosition;
            rigi.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionX;
        }
    }
    public void SetToward(Toward toward)
    {
        if (this.toward!=toward)
        {
            this.toward = toward;
            // localScale.z is set to +1 or -1 outright rather than multiplied, so any other z
            // scale is replaced; the same toward twice does nothing.
            this.transform.localScale = new Vector3(this.transform.localScale.x, this.transform.localScale.y, toward == Toward.Right ? 1f : -1f);
        }
    }
    public void Pause()
    {
        isPause = true;
        // Update also skips the FSM tick, movement and the freeze timer while paused; Resume
        // restores this saved speed.
        rawAnimaSpeed = animator.speed;
        animator.speed = 0;
    }
    public void Resume()
    {
        isPause = false;
        animator.speed = rawAnimaSpeed;
    }
    public CEquipment cEquipment { get; private set; }
    public CAcupoint cAcupoint { get; private set; }
    private void Awake()
    {
        cStatus = GetComponent<CStatus>();
        // OnDead is subscribed once here; the FSM is also created in Awake, so nothing should
        // drive this controller before Awake.
        cStatus.onDead += OnDead;
        cEquipment = GetComponent<CEquipment>();
        cAcupoint = GetComponent<CAcupoint>();
        rigi = GetComponent<Rigidbody>();
        SpellFSM();

    }
    void Start()
    {

    }
    bool isPause;
    // Update is called once per frame
    void Update()
    {
        if (!isPause)
        {
            if (!isFreeze)
            {
                characterFSM.TickTime(Time.deltaTime);
                DoMove();
            }
            else
            {
                // Frozen characters tick neither FSM nor movement, they only check whether the
                // real-time freeze has run out.
                if (Time.realtimeSinceStartup - _lastFreezeTime >= curFreezeTime)
                {
                    FreeTime();
                }
            }
        }
        // CurState is refreshed even while paused or frozen.
        if (characterFSM.CurState != null)
        {
            CurState = characterFSM.CurState.ToString();
        }
        else
        {
            CurState = "Null";
        }
    }

    private void LateUpdate()
    {
        FreezeMove();
    }
    public void OtherFlow(Vector3 flow_init_speed, bool quickGetup)
    {
        // Does nothing without an opponent; otherwise sets the opponent's QuickGetup and launches
        // it through the opponent's own Selflow.
        var other = MonoSinglton<BattleManager>.Instance.GetOther(isPlayer);
        if (other == null)
        {
            return;
        }
        other.QuickGetup = quickGetup;
        other.Selflow(flow_init_speed);
    }

    FloatParam curFloatParam = new FloatParam();
    /// <summary>
    /// Returns the one shared instance, whose values change on each launch.
    /// </summary>
    public FloatParam GetFloatParam()
    {
        return curFloatParam;
    }
    void Selflow(Vector3 flow_init_Speed)
    {
        // The body becomes non-kinematic so the velocity change takes effect, and curFloatParam
        // gets rise and fall times from the vertical speed.
        rigi.isKinematic = false;
        rigi.AddForce(flow_init_Speed, ForceMode.VelocityChange);
        // Traced with up_vel 10 and g 9.81: upTime ≈ 1.02, max_float_height = 10·1.02 +
        // 0.5·9.81·1.02² ≈ 15.3, downTime = √(2·15.3 / 9.81) ≈ 1.77.
        float up_vel = Mathf.Abs(rigi.velocity.y + flow_init_Speed.y);
        float g = Mathf.Abs(Physics.gravity.y);
        curFloatParam.upTime = up_vel / g;
        float max_float_height = up_vel * curFloatParam.upTime + 0.5f * g * curFloatParam.upTime * curFloatParam.upTime;
        curFloatParam.downTime = Mathf.Sqrt(2f * max_float_height / g); ;
        characterFSM.SwitchState<FloatStartState>();
    }

    void Selflow(Vector3 flow_init_Speed, string stateName)
    {
        // Same launch as the overload above, but it enters the named state through
        // SwitchState(string) and logs the launch velocity.
        Debug.Log(flow_init_Speed);
        rigi.isKinematic = false;
        rigi.AddForce(flow_init_Speed, ForceMode.VelocityChange);
        float up_vel = Mathf.Abs(rigi.velocity.y + flow_init_Speed.y);
        float g = Mathf.Abs(Physics.gravity.y);
        curFloatParam.upTime = up_vel / g;
        float max_float_height = up_vel * curFloatParam.upTime + 0.5f * g * curFloatParam.upTime * curFloatParam.upTime;
        curFloatParam.downTime = Mathf.Sqrt(2f * max_float_height / g);
        SwitchState(stateName);
    }

    public float GetMove2OtherTime()
    {
        if (curSkill != null)
        {
            var other = MonoSinglton<BattleManager>.Instance.GetOther(isPlayer);
            if (other == null)
            {
                return 0;
            }
            // Target is attackDistance in front of the opponent along its facing; time = distance
            // / MoveSpeed, so 6 units at speed 3 is 2 s. Uses the skill's top-level attackDistance
            // even for multi-step skills.
            float dis = Vector3.Distance(other.transform.position + other.CForward * curSkill.attackDistance, transform.position);
            return dis / Status.MoveSpeed;
        }
        return 0;
    }
    public void PlayEffect(string effectID, float showTime, Transform host, Vector3 offset, bool canRevert)
    {
        // Effects are mirrored only when canRevert is set and the character faces Left.
        MonoSinglton<EffectManager>.Instance.ShowEffect(effectID, host, offset, showTime, canRevert ? toward == Toward.Left : false);
    }

    public void DoCameraShake()
    {
        // Shower characters never shake the camera; the same early return guards most methods
        // below that touch the opponent or the battle.
        if (cType == CType.Shower)
        {
            return;
        }
        CameraShake.Shake();
    }

    public void TestAnimaEnevt(int param)
    {
        Debug.Log(param + "  +> Anima Time at = " + Time.realtimeSinceStartup);
    }

    public void TriggerAnima(string animaState,float speed=1f)
    {
        animator.SetTrigger(animaState);
        if (isPause)
        {
            rawAnimaSpeed = speed;
        }
        else
        {
            animator.speed = speed;
        }
    }

    public void OtherFloat(string height_distance, bool quickGetup = true)
    {
        if (cType == CType.Shower)
        {
            return;
        }
        // height_distance is "height,distance" parsed with the invariant culture, so decimals
        // always use a dot; a missing part throws.
        string[] h_d = height_distance.Split(',');
        Vector3 floatSpeed = Utils.GetFloatSpeed(float.Parse(h_d[0], CultureInfo.InvariantCulture), float.Parse(h_d[1], CultureInfo.InvariantCulture), CForward);
        var other = MonoSinglton<BattleManager>.Instance.GetOther(isPlayer);
        // A blocking opponent is not launched: it slides distance units along this character's
        // forward over distance / floatSpeed.y seconds, and the block counts as successful.
        if (other.CurState == "BlockState")
        {
            other.MoveTo(other.transform.position + CForward * float.Parse(h_d[1], CultureInfo.InvariantCulture), float.Parse(h_d[1], CultureInfo.InvariantCulture) / floatSpeed.y);
            OnBlockingSucceed();
        }
        else
        {
            OtherFlow(floatSpeed, quickGetup);
        }
        
    }

    public float hitDistance { get; private set; }

    public void OtherHit(string hitState, float hitDistance = 0)
    {
        if (cType == CType.Shower)
        {
            return;
        }
        var other = MonoSinglton<BattleManager>.Instance.GetOther(isPlayer);
        if (other == null)
        {
            return;
        }
        // Against a block the opponent slides hitDistance over a fixed 0.5 s; otherwise it stores
        // hitDistance and enters hitState by name.
        if (other.CurState == "BlockState")
        {
            other.MoveTo(other.transform.position + CForward * hitDistance, 0.5f);
            OnBlockingSucceed();
        }
        else
        {
            other.hitDistance = hitDistance;
            other.SwitchState(hitState);
        }
    }

    public void DoDamageToOther(bool checkDeath = true)
    {
        if (cType == CType.Shower)
        {
            return;
        }
        float blockFactor = 1f;
        var other = MonoSinglton<BattleManager>.Instance.GetOther(isPlayer);
        
        if (other != null)
        {
            if (other.CurState == "BlockState")
            {
                blockFactor = 0.75f;
            }
        }
        // Blocking cuts damage to 75%, split across the skill's damage steps: attack 120 with 3
        // steps deals 40 per hit, or 30 when blocked; the last argument flags blocked hits.
        MonoSinglton<BattleManager>.Instance.DamageOther(this, blockFactor * Status.GetAttack() / curSkill.DamageStepCount, blockFactor < 1);
        // Passing false lets a caller deal damage and defer the death check.
        if (checkDeath)
        {
            MonoSinglton<BattleManager>.Instance.CheckDeath();
        }

    }

    public void CheckDeath()
    {
        if (cType == CType.Shower)
        {
            return;
        }
        MonoSinglton<BattleManager>.Instance.CheckDeath();
    }


    public float MoveToOther()
    {
        if (cType == CType.Shower)
        {
            return 0;
        }
        if (curSkill != null)
        {
            var other = MonoSinglton<BattleManager>.Instance.GetOther(isPlayer);
            if (other == null)
            {
                return 0;
            }
            Vector3 _targetPoint = other.transform.position + other.CForward * GetCurSkillAtkDistance();
            // The target's height is pinned to a fixed y rather than the opponent's, and the
            // returned time lets callers wait for the approach.
            _targetPoint.y = -22.06f;
            float time = Vector3.Distance(_targetPoint, this.transform.position) / Status.MoveSpeed;
            MoveTo(_targetPoint, time);
            return time;
        }
        return 0;
    }
    public void FreezeSelf(float time)
    {
        if (cType == CType.Shower)
        {
            return;
        }
        // Stops every coroutine on this controller and the animator before freezing; FreeTime
        // later sets animator speed back to 1.
        StopAllCoroutines();
        this.animator.speed = 0;
        FreezeTime(time);
    }
    public void FreezeOther(float time)
    {
        if (cType == CType.Shower)
        {
            return;
        }
        var other = MonoSinglton<BattleManager>.Instance.GetOther(isPlayer);
        if (other == null)
        {
            return;
        }
        other.FreezeSelf(time);
    }

    public void OtherEffect(string effectID_effectOffset, bool canRevert = true, float showTime = 1, bool follow = false)
    {
        if (cType == CType.Shower)
        {
            return;
        }
        var other = MonoSinglton<BattleManager>.Instance.GetOther(isPlayer);
        if (other == null)
        {
            return;
        }
        // The string is "id,x,y,z", for example "Blocking,2,0.25,1", parsed with the invariant
        // culture.
        string[] temp = effectID_effectOffset.Split(',');
        string effectID = temp[0];
        Vector3 effectOffset = new Vector3(float.Parse(temp[1], CultureInfo.InvariantCulture), float.Parse(temp[2], CultureInfo.InvariantCulture), float.Parse(temp[3], CultureInfo.InvariantCulture));
        // With follow the effect is parented to the opponent's root bone with the raw offset;
        // otherwise it is placed once in world space, the offset scaled by the model's scale, and
        // z also by the opponent's localScale.z and the model's z scale a second time.
        if (follow)
        {
            PlayEffect(effectID, showTime, other.rootBone, effectOffset, canRevert);
        }
        else
        {
            var ls = other.CharModel.localScale;
            Vector3 targetFxPosi = other.transform.position + new Vector3(ls.x * effectOffset.x, ls.y * effectOffset.y, other.transform.localScale.z * ls.z * ls.z * effectOffset.z);
            PlayEffect(effectID, showTime, null, targetFxPosi, canRevert);
        }
    }

    public void SelfEffect(string effectID_effectOffset, bool canRevert = true ,float showTime = 1, bool follow = false)
    {
        string[] temp = effectID_effectOffset.Split(',');
        string effectID = temp[0];
        Vector3 effectOffset = new Vector3(float.Parse(temp[1], CultureInfo.InvariantCulture), float.Parse(temp[2], CultureInfo.InvariantCulture), float.Parse(temp[3], CultureInfo.InvariantCulture));
        if (follow)
        {
            PlayEffect(effectID, showTime, this.rootBone, effectOffset, canRevert);
        }
        else
        {
            var ls = CharModel.localScale;
            // Here z is scaled by this transform's localScale.z and the model's z scale once, so
            // the offset flips with facing.
            Vector3 targetFxPosi = transform.position + new Vector3(ls.x * effectOffset.x, ls.y * effectOffset.y, transform.localScale.z * ls.z * effectOffset.z);
            PlayEffect(effectID, showTime, null, targetFxPosi, canRevert);
        }
    }
    public void OnlyBossEffect(string effectID_effectOffset, bool canRevert = true, float showTime = 1, bool follow = false)
    {
        // Only Boss characters play the effect; every other type ignores the call.
        if (cType == CType.Boss)
        {
            SelfEffect(effectID_effectOffset, canRevert, showTime, follow);
        }
    }
    public void PlaySound(params string[] soundName)
    {
        if (cType == CType.Shower)
        {
            return;
        }
        // No sound plays while the opponent is in BlockState.
        if (MonoSinglton<BattleManager>.Instance.GetOther(isPlayer).CurState == "BlockState")
        {
            return;
        }
        // Random.Range with int bounds excludes the upper bound, so any one of the given names can
        // be picked.
        int index = UnityEngine.Random.Range(0, soundName.Length);
        MonoSinglton<SoundMgr>.Instance.PlaySound(soundName[index]);
    }

    public float FlyTime { get; private set; }

    public void OtherFly(string flyState, float distance, float time, bool quickGetup = true)
    {
        if (cType == CType.Shower)
        {
            return;
        }
        var other = MonoSinglton<BattleManager>.Instance.GetOther(isPlayer);
        if (other == null)
        {
            return;
        }
        if (other.CurState == "BlockState")
        {
            // Against a block the opponent slides to the point distance ahead of this character
            // over time seconds.
            Vector3 _targetPoint = transform.position + CForward * distance;
            other.MoveTo(_targetPoint, time);
            OnBlockingSucceed();
        }
        else
        {
            other.QuickGetup = quickGetup;
            // Otherwise the opponent is lifted 0.5 up, made kinematic with zero velocity so
            // physics does not move it, given FlyTime and flyState, then moved to the same point.
            other.transform.position += 0.5f * Vector3.up;
            other.rigi.isKinematic = true;
            other.rigi.velocity = Vector3.zero;
            other.FlyTime = time;
            other.SwitchState(flyState);
            Vector3 _targetPoint = transform.position + CForward * distance;
            other.MoveTo(_targetPoint, time);
        }
    }

    public float curRunTime { get; private set; }
    /// <summary>
    /// 奔跑一定时间
    /// </summary>
    /// <param name="runTime"></param>
    public void RunForward(float runTime)
    {
        // curRunTime is stored before switching to RunSatte.
        curRunTime = runTime;
        this.SwitchState<RunSatte>();
    }

    public void RunForwardDistance(float distance)
    {
        // For example, 9 units at MoveSpeed 3 runs for 3 s.
        float runTime = distance / this.Status.MoveSpeed;
        RunForward(runTime);
    }

    public void ShowCharEffect(string chEfName, float showTime, Vector2 offset,string charge_efid_offset,float charge_ef_time= 1,bool charge_ef_canRevert=false)
    {
        // Nothing shows in BlockingMode or for Shower characters; non-player offsets are mirrored
        // in x, and the charge effect plays only when Utils.ShowSkillCharEffect returns true.
        if (MonoSinglton<GameManager>.Instance.gameMode == GameManager.GameMode.BlockingMode)
        {
            return;
        }
        if (cType==CType.Shower)
        {
            return;
        }
        if (!isPlayer)
        {
            offset = new Vector2(-offset.x, offset.y);
        }
        if (Utils.ShowSkillCharEffect(chEfName, showTime, offset))
        {
            SelfEffect(charge_efid_offset, charge_ef_canRevert, charge_ef_time);
        }
    }

    public void NextSkillStep()
    {
        curSkillStep++;
    }

    public string GetCurSkillAnimation()
    {
        // Multi-step skills give the current step's animation, or "" once curSkillStep is past the
        // last step; single-step skills ignore curSkillStep.
        if (curSkill.isMultiStepSkill)
        {
            if (curSkill.skillStepList.Count > curSkillStep)
            {
                return curSkill.skillStepList[curSkillStep].animation;
            }
        }
        else
        {
            return curSkill.animation;
        }
        return "";

    }
    public float GetCurSkillAtkDistance()
    {
        // Same lookup; past the last step it returns float.MaxValue.
        if (curSkill.isMultiStepSkill)
        {
            if (curSkill.skillStepList.Count > curSkillStep)
            {
                return curSkill.skillStepList[curSkillStep].attackDistance;
            }
        }
        else
        {
            return curSkill.attackDistance;
        }
        return float.MaxValue;

    }
    public string GetCurSkillStateName()
    {
        // Same lookup; past the last step it returns "".
        if (curSkill.isMultiStepSkill)
        {
            if (curSkill.skillStepList.Count > curSkillStep)
            {
                return curSkill.skillStepList[curSkillStep].stateName;
            }
        }
        else
        {
            return curSkill.stateName;
        }
        return "";
    }

    public GameObject EffectC4;
    public GameObject EffectC1;

    [Header("格挡成功标志")]
    public bool blockingSucceedFlag;

    public void OnBlockingSucceed()
    {
        // Called on the attacker whose hit was blocked: both sides freeze 0.25 real seconds, the
        // blocker's flag and the main UI's canClickBlock are set, and the block effect follows the
        // blocker's root bone with its z sign matching the blocker's facing.
        FreezeSelf(0.25f);
        FreezeOther(0.25f);
        MonoSinglton<SoundMgr>.Instance.PlaySound("blocking");
        CControler other = MonoSinglton<BattleManager>.Instance.GetOther(isPlayer);
        other.blockingSucceedFlag = true;
        MonoSinglton<UIMgr>.Instance.FindUI<UI_Main>(typeof(UI_Main).Name).canClickBlock = true;
        if (other.toward == Toward.Right)
        {
            OtherEffect("Blocking,2,0.25,1", false, 1, true);
        }
        else
        {
            OtherEffect("Blocking,2,0.25,-1", false, 1, true);
        }
        MonoSinglton<BlockEffectHelper>.Instance.Show(other.transform, 1);

        BlockHelper.UpdateBlockSucceedCount();
    }

    public enum CType
    {
        None,
        Player,
        Snotlings,
        Boss,
        Shower,//演示动画的角色
        Max
    }
    public enum Toward
    {
        Right,
        Left
    }
    public class FloatParam
    {
        /// <summary>
        /// Rise and fall times from Selflow, in seconds.
        /// </summary>
        public float upTime;
        public float downTime;
    }
}
