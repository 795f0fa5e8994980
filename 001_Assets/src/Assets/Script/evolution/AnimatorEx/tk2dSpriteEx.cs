/*
 * Entity for a single static tk2d sprite. Load creates the sprite under the battle root. When the
 * collection request returns, it binds the collection, selects the sprite by name and then runs
 * the callback.
 */
using UnityEngine;

class tk2dSpriteEx : Entity
{
    tk2dSprite m_Sprite;

    private bool m_IsLoaded=false;    
    
    public void Load(string collectName,string spriteName,System.Action callback)
    {

        m_Sprite = tk2dUtil.CreateTk2dSprite(collectName, 12);
        //挂载父级对象
        aParent = BattleApp.aBattleApp.transform;
        aLocalScale = Vector3.one;
        ResManager.ReqSpriteCollection(collectName, delegate(tk2dSpriteCollection coll)
        {

            // The flag is set even if the sprite has already been destroyed, before the check
            // below.
            m_IsLoaded = true;

            if (!m_Sprite)
            {
                return;
            }
            m_Sprite.Collection = coll.spriteCollection;
            m_Sprite.SetSprite(-1);
            m_Sprite.scale = Vector3.one;
            m_Sprite.SetSprite(spriteName);


            if (callback != null)
            {
                callback();
            }
        });
    }

    public void Destroy()
    {
        Object.Destroy(this.gameObject);
    }
}
