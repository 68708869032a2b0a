/*
 * Shows up to three bonus models parked at anchor nodes, used like a stack that fills from the
 * last slot down to slot 0. Nodes must be registered with AddNode before PushBonus, because a push
 * reads the anchor's transform from its slot. When every slot is full, a push destroys the model
 * in the last slot, shifts the others up one slot and places the new model in slot 0. PopBonus
 * frees the most recently filled slot and fades its model out.
 */
using UnityEngine;

public class IrqStackView
{
    private class IrqStackView_Rec
    {
        public GameObject m_node;
        public GameObject m_model;
    }
    /// <summary>
    /// Three slots, each pairing an anchor node with the model shown there, or null when the slot
    /// is empty.
    /// </summary>
    IrqStackView_Rec[] m_nodes;
    /// <summary>
    /// Next index AddNode writes to, which is also the count of nodes registered so far.
    /// </summary>
    int num;
    /// <summary>
    /// Next free slot for PushBonus; it counts down from 2 and sits at -1 once all three slots are
    /// full, and PopBonus moves it back up.
    /// </summary>
    int stackIdx;

    public IrqStackView()
    {
        m_nodes = new IrqStackView_Rec[3];
        stackIdx = m_nodes.Length - 1;
    }

    public void AddNode(GameObject node)
    {
        IrqStackView_Rec rec = new IrqStackView_Rec();
        rec.m_node = node;
        rec.m_model = null;
        Debug.Log("NODE " + node.transform.position);
        m_nodes[num++] = rec;
    }
    public void PushBonus(rmIrqBonus b)
    {
        // A bonus whose clone comes back null changes nothing, not even stackIdx.
        GameObject model = b.CloneModel();
        if (null != model)
        {
            model.SetActive(true);
            model.transform.parent = rmIxlaTecGame.Get().m_powerUpNodeRoot.transform;
            // After pushes into slots 2, 1 and 0, stackIdx is -1, so a fourth push destroys slot
            // 2's model, moves 1 to 2 and 0 to 1, and puts the new model in slot 0.
            if (stackIdx < 0)
            {
                int i = m_nodes.Length - 1;
                if (null != m_nodes[i].m_model)
                    GameObject.Destroy(m_nodes[i].m_model);
                while (i > 0)
                {
                    IrqStackView_Rec a = m_nodes[i];
                    IrqStackView_Rec b2 = m_nodes[i - 1];
                    a.m_model = b2.m_model;
                    // Clearing the source leaves slot 0 empty for the new model and stops one
                    // model being referenced by two slots.
                    b2.m_model = null;
                    if (null != a.m_model)
                    {
                        // Copying the anchor's transform makes the shifted model jump to its new
                        // slot.
                        a.m_model.transform.rotation = a.m_node.transform.rotation;
                        a.m_model.transform.position = a.m_node.transform.position;
                        a.m_model.transform.localScale = a.m_node.transform.localScale;

                    }
                    i--;
                }
                IrqStackView_Rec c = m_nodes[0];
                model.transform.rotation = c.m_node.transform.rotation;
                model.transform.position = c.m_node.transform.position;
                model.transform.localScale = c.m_node.transform.localScale;

                c.m_model = model;
            }
            else
            {
                IrqStackView_Rec a = m_nodes[stackIdx];
                model.transform.rotation = a.m_node.transform.rotation;
                model.transform.position = a.m_node.transform.position;
                model.transform.localScale = a.m_node.transform.localScale;

                a.m_model = model;
                stackIdx--;
            }
        }
    }
    public void PopBonus()
    {
        // Does nothing when every slot is already free; after an overflow it frees slot 0, which
        // holds the newest model.
        if (stackIdx < m_nodes.Length - 1)
        {
            stackIdx++;
            IrqStackView_Rec a = m_nodes[stackIdx];
            if (null != a.m_model)
            {
                // The added component fades the model out instead of removing it at once; the slot
                // reference is cleared either way so the slot can be refilled.
                rmFadeOffAndDestroy o = a.m_model.AddComponent<rmFadeOffAndDestroy>();
            }
            a.m_model = null;
        }
    }
}
