/*
 * A room-list row that shows an index and a group title. It forwards Details and Join clicks, with
 * the stored GroupItem, to callbacks set through the two setters. The callbacks are read at click
 * time, so they may be registered before or after SetGroupItem.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ItemRoomList : MonoBehaviour
{
	public Text IndexNumber, GroupName;

	public Button DetailsButton, JoinButton;

	GroupListResponse.GroupItem groupItem;

	public delegate void DetailsButtonClick (GroupListResponse.GroupItem groupItem);

	public delegate void JoinButtonClick (GroupListResponse.GroupItem groupItem);

	public DetailsButtonClick detailsButtonClick;

	public JoinButtonClick joinButtonClick;

	public void SetDetailsButtonClick(DetailsButtonClick detailsButtonClick)
	{
		this.detailsButtonClick = detailsButtonClick;
	}

	public void SetJoinButtonClick(JoinButtonClick joinButtonClick)
	{
		this.joinButtonClick = joinButtonClick;
	}

	public void SetIndex(String IndexString)
	{
		IndexNumber.text = IndexString;
	}
		
	public void SetGroupItem(GroupListResponse.GroupItem groupItem)
	{
		this.groupItem = groupItem;
		GroupName.text = groupItem.room_title;
		// Each call adds listeners without removing earlier ones, and each listener captures the
		// groupItem passed to that call.
		DetailsButton.onClick.AddListener (delegate {
			// A null callback makes the click do nothing.
			if(detailsButtonClick!=null)
			{
				detailsButtonClick(groupItem);
			}
		});
		JoinButton.onClick.AddListener (delegate {
			if(joinButtonClick!=null)
			{
				joinButtonClick(groupItem);
			}
		});
	}
}
