/*
 * A shield that absorbs damage for its owner. The first use attaches the shield visual to the
 * owner's center at scale 8.5 and sets the owner's redirectDamage and forceImmunity flags. Each
 * Update applies the damage buffered by Damage during the frame, plus a steady decay of health /
 * duration per second. Reaching zero health dequips the shield, which clears the flags and hides
 * the visual.
 */
using UnityEngine;

public class PickupShield : IPickup
{
    [Tooltip("Is the shield being used?")]
    [SerializeField, Readonly] private bool _isUsed = false;

    [Tooltip("Current health of the shield")]
    public float health = 65;

    [Tooltip("How long (if the shield never took external damage) will the shield last for.")]
    public float duration = 5;

    [SerializeField]
    [Tooltip("The rate at which the health will decay by. Calculated by the duration.")]
    private float _decayRate = -1;

    [SerializeField, Readonly]
    [Tooltip("the damage the last frame encountered")]
    private float _frameDamage = 0f;

    [SerializeField, Readonly]
    [Tooltip("the owner of the last frame damage")]
    private PlayerObj _frameDamageOwner = null;

    private float damageEffectStrength;
    private float damageEffectDecay = 1f;

    public Color shieldColor;
    public Color shieldDamageColor;
    public ShieldController shieldController;

    public override System.Type GetLikelihoodType()
    {
        return typeof(PlayerModifierPowerupLikelihoodShield);
    }

    protected override IPickupAI GetAIBehaviour(){
        return new PAIMines(this);
    }


    protected override void Start()
    {
        base.Start();
        // With the defaults, 65 / 5 gives a decay of 13 per second, so an undamaged shield lasts 5
        // s.
        _decayRate = health / duration;
    }

    void Update()
    {
        if(_isUsed){
            DamageImmediate(_frameDamage, _frameDamageOwner);
            // The decay uses showEffect false, so only external damage flashes the damage color.
            DamageImmediate(_decayRate * Time.deltaTime, null, false);
            _frameDamage = 0f;
            _frameDamageOwner = null;

            UpdateDamageEffect();
        }
    }

    void UpdateDamageEffect(){
        if(!_isUsed || !shieldController.enabled) return;

        shieldController.SetColor(Color.Lerp(shieldColor, shieldDamageColor, damageEffectStrength));
        // With a decay of 1, a full flash fades over one second.
        damageEffectStrength -= damageEffectDecay * Time.deltaTime;
        if(damageEffectStrength < 0)
            damageEffectStrength = 0;
    }

    public void Damage(float amount, PlayerObj owner = null){
        if(!_isUsed) return;
        if(amount <= 0f) return;
        
        // The amount is stored rather than added, so when two hits land in one frame, only the
        // last one is applied.
        _frameDamage = amount;
        _frameDamageOwner = owner;
    }

    public void DamageImmediate(float amount, PlayerObj owner = null, bool showEffect = true){
        if(!_isUsed) return;
        if(amount <= 0f) return;

        if(showEffect)damageEffectStrength = 1f;
        health -= amount;

        // End
        if(health <= 0)
        {
            health = 0;
            Dequip();
        }
    }

    protected override void OnUse(UseState state)
    {
        // Further uses while the shield is active do nothing.
        if(_isUsed == false){
            // not yet used ... lets use it!
            _isUsed = true;
            shieldController.transform.parent = owner.GetAnchorPoint(PickupAnchor.Center);
            shieldController.transform.localPosition = Vector3.zero;
            shieldController.transform.localScale = Vector3.one * 8.5f;

            shieldController.gameObject.SetActive(true);

            owner.redirectDamage = true;
            owner.forceImmunity = true;
        }
    }

    protected override void OnDequip(){
        owner.redirectDamage = false;
        owner.forceImmunity = false;
        shieldController.gameObject.SetActive(false);
        _isUsed = false;
    }
}
